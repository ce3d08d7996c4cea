using System;
using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// A config table: the loader hands it its rows (BeginInit), then EndInit runs
	/// OnInitialized, where a category builds its indexes.
	/// </summary>
	public abstract class ACategory
	{
		/// <summary>The row class, which may derive from the category's row type.</summary>
		public abstract Type ConfigType { get; }

		/// <summary>The file under Config/, without ".json".</summary>
		public abstract string ConfigFile { get; }

		public abstract void BeginInit(IEnumerable<DData> rows);

		public virtual void EndInit()
		{
		}

		public abstract int Count { get; }
	}
}
