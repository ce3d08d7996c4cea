// Stand-in for the MongoDB server: matches documents against rendered filters and orders them by a rendered sort.
using System;
using MongoDB.Bson;

namespace ETModel
{
	/// <summary>
	/// Evaluates the filter documents that MongoDB.Driver renders, with only the operators the code
	/// builds: field equality, $in, $lte, $and and the empty filter. Any other operator throws
	/// NotSupportedException. Fields are top-level; a missing field counts as null, and a field that
	/// holds an array is compared as a whole.
	/// </summary>
	internal static class MemoryMongoFilter
	{
		public static bool Matches(BsonDocument document, BsonDocument filter)
		{
			foreach (BsonElement element in filter)
			{
				if (!MatchesElement(document, element))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Whether a filter value is an operator document such as { $in: [...] }.
		/// </summary>
		public static bool IsOperatorDocument(BsonValue value)
		{
			return value is BsonDocument document && document.ElementCount > 0 && document.GetElement(0).Name.StartsWith("$");
		}

		/// <summary>
		/// Orders two documents by a sort document of fields and directions (1 or -1).
		/// </summary>
		public static int CompareForSort(BsonDocument a, BsonDocument b, BsonDocument sort)
		{
			foreach (BsonElement key in sort)
			{
				if (!key.Value.IsNumeric || (key.Value.ToDouble() != 1 && key.Value.ToDouble() != -1))
				{
					throw new NotSupportedException($"The sort {key} is not supported by the in-memory MongoDB stand-in");
				}
				int result = MemoryMongoOrder.Compare(GetField(a, key.Name), GetField(b, key.Name));
				if (result != 0)
				{
					return key.Value.ToDouble() > 0 ? result : -result;
				}
			}
			return 0;
		}

		private static bool MatchesElement(BsonDocument document, BsonElement element)
		{
			if (element.Name == "$and")
			{
				foreach (BsonValue part in element.Value.AsBsonArray)
				{
					if (!Matches(document, part.AsBsonDocument))
					{
						return false;
					}
				}
				return true;
			}
			if (element.Name.StartsWith("$"))
			{
				throw new NotSupportedException($"The filter operator {element.Name} is not supported by the in-memory MongoDB stand-in");
			}
			BsonValue field = GetField(document, element.Name);
			if (!IsOperatorDocument(element.Value))
			{
				return Equal(field, element.Value);
			}
			foreach (BsonElement operation in element.Value.AsBsonDocument)
			{
				if (!MatchesOperator(field, operation))
				{
					return false;
				}
			}
			return true;
		}

		private static bool MatchesOperator(BsonValue field, BsonElement operation)
		{
			switch (operation.Name)
			{
				case "$in":
					foreach (BsonValue value in operation.Value.AsBsonArray)
					{
						if (Equal(field, value))
						{
							return true;
						}
					}
					return false;
				case "$lte":
					return MemoryMongoOrder.SameClass(field, operation.Value) && MemoryMongoOrder.Compare(field, operation.Value) <= 0;
				default:
					throw new NotSupportedException($"The filter operator {operation.Name} is not supported by the in-memory MongoDB stand-in");
			}
		}

		private static bool Equal(BsonValue field, BsonValue value)
		{
			return MemoryMongoOrder.Compare(field, value) == 0;
		}

		private static BsonValue GetField(BsonDocument document, string name)
		{
			if (name.Contains('.'))
			{
				throw new NotSupportedException($"The nested field {name} is not supported by the in-memory MongoDB stand-in");
			}
			return document.GetValue(name, BsonNull.Value);
		}
	}
}
