// Stand-in for the MongoDB server: keeps the documents of each database and collection in memory and runs replace, find and delete on them.
// Opened on a data folder, it keeps each collection in <folder>/<Database>/<Collection>.json (relaxed extended JSON, one array of documents).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace ETModel
{
	/// <summary>
	/// The documents of every database and collection, in memory; one lock guards them all.
	/// Documents go in and come out as copies, so no caller can change what is stored.
	/// Once opened on a folder, a collection's file is written after each change.
	/// </summary>
	internal class MemoryMongoServer
	{
		private readonly object m_Lock = new object();
		private readonly Dictionary<string, Dictionary<string, List<BsonDocument>>> m_Databases = new Dictionary<string, Dictionary<string, List<BsonDocument>>>();
		private string m_Folder;

		/// <summary>
		/// Drops what is in memory and reads every collection file under folder.
		/// </summary>
		public void Open(string folder)
		{
			lock (m_Lock)
			{
				m_Databases.Clear();
				m_Folder = folder;
				Directory.CreateDirectory(folder);
				foreach (string database in Directory.GetDirectories(folder))
				{
					foreach (string file in Directory.GetFiles(database, "*.json"))
					{
						BsonArray documents = BsonSerializer.Deserialize<BsonArray>(File.ReadAllText(file));
						GetCollection(Path.GetFileName(database), Path.GetFileNameWithoutExtension(file), true).AddRange(documents.Select(d => d.AsBsonDocument));
					}
				}
			}
		}

		/// <summary>
		/// Replaces the first document that matches filter (keeping its _id); with upsert, inserts
		/// document when none does, its _id taken from the filter's _id equality if it has none.
		/// </summary>
		public void Replace(string database, string collection, BsonDocument filter, BsonDocument document, bool upsert)
		{
			BsonDocument stored = (BsonDocument)document.DeepClone();
			lock (m_Lock)
			{
				List<BsonDocument> documents = GetCollection(database, collection, true);
				int index = documents.FindIndex(d => MemoryMongoFilter.Matches(d, filter));
				if (index >= 0)
				{
					BsonValue id = documents[index]["_id"];
					if (!stored.TryGetValue("_id", out BsonValue newId))
					{
						stored.InsertAt(0, new BsonElement("_id", id));
					}
					else if (MemoryMongoOrder.Compare(newId, id) != 0)
					{
						throw new InvalidOperationException($"The _id of a document in {database}.{collection} cannot be changed");
					}
					documents[index] = stored;
					Write(database, collection, documents);
					return;
				}
				if (!upsert)
				{
					return;
				}
				if (!stored.Contains("_id"))
				{
					BsonValue id = filter.GetValue("_id", null);
					stored.InsertAt(0, new BsonElement("_id", id == null || MemoryMongoFilter.IsOperatorDocument(id) ? ObjectId.GenerateNewId() : id.DeepClone()));
				}
				if (documents.Any(d => MemoryMongoOrder.Compare(d["_id"], stored["_id"]) == 0))
				{
					throw new InvalidOperationException($"Duplicate key _id {stored["_id"]} in {database}.{collection}");
				}
				documents.Add(stored);
				Write(database, collection, documents);
			}
		}

		/// <summary>
		/// Copies of the documents that match filter, ordered by sort if it is given, then skip
		/// and limit applied (limit 0: no limit). A projection is not supported.
		/// </summary>
		public List<BsonDocument> Find(string database, string collection, BsonDocument filter, BsonDocument sort, BsonDocument projection, int limit, int skip)
		{
			if (projection != null && projection.ElementCount > 0)
			{
				throw new NotSupportedException("The in-memory MongoDB stand-in does not support a projection");
			}
			if (skip < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(skip));
			}
			lock (m_Lock)
			{
				List<BsonDocument> documents = GetCollection(database, collection, false);
				if (documents == null)
				{
					return new List<BsonDocument>();
				}
				IEnumerable<BsonDocument> found = documents.Where(d => MemoryMongoFilter.Matches(d, filter));
				if (sort != null && sort.ElementCount > 0)
				{
					found = found.OrderBy(d => d, Comparer<BsonDocument>.Create((a, b) => MemoryMongoFilter.CompareForSort(a, b, sort)));
				}
				found = found.Skip(skip);
				if (limit != 0)
				{
					found = found.Take(Math.Abs(limit));
				}
				return found.Select(d => (BsonDocument)d.DeepClone()).ToList();
			}
		}

		/// <summary>
		/// Deletes the first document that matches filter, or all of them if many; answers the count.
		/// </summary>
		public long Delete(string database, string collection, BsonDocument filter, bool many)
		{
			lock (m_Lock)
			{
				List<BsonDocument> documents = GetCollection(database, collection, false);
				if (documents == null)
				{
					return 0;
				}
				int count = 0;
				if (many)
				{
					count = documents.RemoveAll(d => MemoryMongoFilter.Matches(d, filter));
				}
				else
				{
					int index = documents.FindIndex(d => MemoryMongoFilter.Matches(d, filter));
					if (index >= 0)
					{
						documents.RemoveAt(index);
						count = 1;
					}
				}
				if (count > 0)
				{
					Write(database, collection, documents);
				}
				return count;
			}
		}

		private void Write(string database, string collection, List<BsonDocument> documents)
		{
			if (m_Folder == null)
			{
				return;
			}
			string path = Path.Combine(m_Folder, database, collection + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, new BsonArray(documents).ToJson(new JsonWriterSettings { OutputMode = JsonOutputMode.RelaxedExtendedJson, Indent = true }));
		}

		private List<BsonDocument> GetCollection(string database, string collection, bool create)
		{
			if (!m_Databases.TryGetValue(database, out Dictionary<string, List<BsonDocument>> collections))
			{
				if (!create)
				{
					return null;
				}
				m_Databases.Add(database, collections = new Dictionary<string, List<BsonDocument>>());
			}
			if (!collections.TryGetValue(collection, out List<BsonDocument> documents) && create)
			{
				collections.Add(collection, documents = new List<BsonDocument>());
			}
			return documents;
		}
	}
}
