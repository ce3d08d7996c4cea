/*
 * Parses command-line flags into an Options, with AppId 1 when none is given.
 */
using System;

namespace ETModel
{
	/// <summary>
	/// The command line: --AppId N picks this process's entry of Config/StartConfig.json.
	/// </summary>
	public class Options
	{
		public int AppId { get; set; } = 1;

		public bool IsTestMode { get; set; }

		public bool IsStressMode { get; set; }

		public static Options Parse(string[] args)
		{
			Options options = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--AppId":
						// Takes the next argument as the id and skips past it; a missing or
						// non-numeric value throws.
						options.AppId = int.Parse(args[++i]);
						break;
					case "--IsTestMode":
						options.IsTestMode = true;
						break;
					case "--IsStressMode":
						options.IsStressMode = true;
						break;
					default:
						// Any other word, even a stray value, stops parsing with an exception.
						throw new ArgumentException($"unknown option {args[i]}");
				}
			}
			return options;
		}
	}
}
