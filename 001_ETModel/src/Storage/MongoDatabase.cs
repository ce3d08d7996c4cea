using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;

namespace ETModel
{
	/// <summary>
	/// One database. Documents of type T live in the collection named after the class; filters and
	/// sorts are rendered by MongoDB.Driver and documents are serialised by its BSON serializer,
	/// so Id is stored as _id.
	/// </summary>
	public class MongoDatabase
	{
		private readonly MemoryMongoServer m_Server;
		private readonly string m_Name;

		internal MongoDatabase(MemoryMongoServer server, string name)
		{
			m_Server = server;
			m_Name = name;
		}

		/// <summary>
		/// Replaces the first document that matches; with upsert, inserts doc when none does.
		/// </summary>
		public async ETTask ReplaceAsync<T>(Expression<Func<T, bool>> filter, T doc, bool upsert)
		{
			if (doc == null)
			{
				throw new ArgumentNullException(nameof(doc));
			}
			m_Server.Replace(m_Name, CollectionName<T>(), Render(Builders<T>.Filter.Where(filter)), doc.ToBsonDocument(Serializer<T>()), upsert);
		}

		/// <summary>
		/// The first document that matches, or null when none does.
		/// </summary>
		public async ETTask<T> FindAsync<T>(Expression<Func<T, bool>> filter)
		{
			List<BsonDocument> found = m_Server.Find(m_Name, CollectionName<T>(), Render(Builders<T>.Filter.Where(filter)), null, null, 1, 0);
			return found.Count > 0 ? BsonSerializer.Deserialize<T>(found[0]) : default;
		}

		/// <summary>
		/// The documents that match, in the order of sort if one is given; limit 0 means no limit.
		/// </summary>
		public async ETTask<List<T>> FindManyAsync<T>(FilterDefinition<T> filter, SortDefinition<T> sort = null, ProjectionDefinition<T> projection = null, int limit = 0, int skip = 0)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}
			List<BsonDocument> found = m_Server.Find(m_Name, CollectionName<T>(), Render(filter), sort?.Render(Args<T>()), projection?.Render(Args<T>()), limit, skip);
			List<T> docs = new List<T>(found.Count);
			foreach (BsonDocument document in found)
			{
				docs.Add(BsonSerializer.Deserialize<T>(document));
			}
			return docs;
		}

		/// <summary>
		/// Deletes the first document that matches; answers how many were deleted (0 or 1).
		/// </summary>
		public async ETTask<long> DeleteAsync<T>(Expression<Func<T, bool>> filter)
		{
			return m_Server.Delete(m_Name, CollectionName<T>(), Render(Builders<T>.Filter.Where(filter)), false);
		}

		/// <summary>
		/// Deletes every document that matches; answers how many were deleted.
		/// </summary>
		public async ETTask<long> DeleteManyAsync<T>(FilterDefinition<T> filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}
			return m_Server.Delete(m_Name, CollectionName<T>(), Render(filter), true);
		}

		private static string CollectionName<T>()
		{
			return typeof(T).Name;
		}

		private static IBsonSerializer<T> Serializer<T>()
		{
			return BsonSerializer.LookupSerializer<T>();
		}

		private static RenderArgs<T> Args<T>()
		{
			return new RenderArgs<T>(Serializer<T>(), BsonSerializer.SerializerRegistry);
		}

		private static BsonDocument Render<T>(FilterDefinition<T> filter)
		{
			return filter.Render(Args<T>());
		}
	}
}
