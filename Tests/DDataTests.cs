/*
 * Checks DData: its JSON round trip for nested and typed values, the Query methods that convert
 * stored values or fall back to a default, and the HTTP form and URL builders.
 */
using System.Collections.Generic;
using ETModel;
using Xunit;

namespace Tests
{
	public class DDataTests
	{
		/// <summary>
		/// A plain class, used to check that a list of ordinary objects survives the JSON round
		/// trip.
		/// </summary>
		public class Alias
		{
			public int Id;
			public string Name;
		}

		[Fact]
		public void Json_RoundTripsNestedValues()
		{
			DData data = new DData("n", 7, "big", 1L << 40, "ok", true, "s", "文字 \"q\"", "f", Fix64.New(2.5f), "none", null);
			data.SetData("child", new DData("x", 1));
			data.Set("rows", new List<DData> { new DData("a", 1), new DData("a", 2) });
			data.Set("ids", new List<long> { 3, 4 });
			data.Set("aliases", new List<Alias> { new Alias { Id = 5, Name = "five" } });

			DData back = new DData(data.ToString());

			Assert.Equal(data.ToString(), back.ToString());
			Assert.Equal(7, back.QueryInt("n"));
			Assert.Equal(1L << 40, back.QueryLong("big"));
			Assert.True(back.QueryBoolean("ok"));
			Assert.Equal("文字 \"q\"", back.QueryString("s"));
			Assert.Equal(Fix64.New(2.5f), back.QueryFix64("f"));
			Assert.Null(back.Query("none"));
			Assert.Equal(1, back.QueryData("child").QueryInt("x"));
			// A list of DData comes back from JSON as a DData array.
			Assert.Equal(2, (back.Query("rows") as DData[])[1].QueryInt("a"));
			Assert.Equal(new List<long> { 3, 4 }, back.QueryLongList("ids"));
			Assert.Equal("five", back.QueryList<Alias>("aliases")[0].Name);
		}

		[Fact]
		public void Queries_ConvertStoredValues_OrGiveTheDefault()
		{
			// Stored strings convert on query: "12" reads as 12 and "1" as true. QueryData on a
			// string answers null.
			DData data = new DData("n", "12", "b", "1", "l", 5, "x", 3.75);
			Assert.Equal(12, data.QueryInt("n"));
			Assert.Equal(-1, data.QueryInt("missing", -1));
			Assert.True(data.QueryBoolean("b"));
			Assert.Equal(5L, data.QueryLong("l"));
			Assert.Equal("5", data.QueryString("l"));
			Assert.Null(data.QueryString("missing", null));
			Assert.Equal(Fix64.New(3.75f), data.QueryFix64("x"));
			Assert.Null(data.QueryData("n"));
			Assert.Null(data.QueryIntArray("missing"));
		}

		[Fact]
		public void HttpForms_KeepInsertionOrder()
		{
			DData data = new DData("b", 2, "a", "x y", "c", "&");
			// ToHttpParam joins pairs in insertion order without escaping. BuilHttpUrl escapes the
			// space and "&" and appends with "&" after the URL's existing query. Empty data leaves
			// the URL unchanged.
			Assert.Equal("b=2&a=x y&c=&", data.ToHttpParam());
			Assert.Equal("http://h/p?k=1&b=2&a=x%20y&c=%26", data.BuilHttpUrl("http://h/p?k=1"));
			Assert.Equal("http://h/p", DData.Empty.BuilHttpUrl("http://h/p"));
		}
	}
}
