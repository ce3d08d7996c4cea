/*
 * Writes each log line to the console as local time to the millisecond, a bracketed level tag and
 * the message, coloured by level. Every public method goes through Write, whose lock keeps lines
 * and colour changes from concurrent callers from mixing.
 */
using System;

namespace ETModel
{
	/// <summary>
	/// Console log with a time stamp and a level; Event* are the operator-facing lines.
	/// </summary>
	public static class Log
	{
		private static readonly object s_Lock = new object();

		private static void Write(string level, string message, ConsoleColor color)
		{
			lock (s_Lock)
			{
				ConsoleColor old = Console.ForegroundColor;
				Console.ForegroundColor = color;
				Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
				// Puts the caller's colour back so later console output is not left tinted.
				Console.ForegroundColor = old;
			}
		}

		public static void Info(string message) => Write("INFO", message, ConsoleColor.Gray);

		public static void Warning(string message) => Write("WARN", message, ConsoleColor.DarkYellow);

		public static void Error(string message) => Write("ERROR", message, ConsoleColor.Red);

		/// <summary>
		/// Logs the exception's full text, stack trace included.
		/// </summary>
		public static void Error(Exception e) => Error(e.ToString());

		public static void Event(string message) => Write("EVENT", message, ConsoleColor.Green);

		public static void EventRed(string message) => Write("EVENT", message, ConsoleColor.Red);

		public static void EventYellow(string message) => Write("EVENT", message, ConsoleColor.Yellow);
	}
}
