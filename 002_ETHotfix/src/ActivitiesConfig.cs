namespace ETHotfix
{
	/// <summary>
	/// The texts of the themes' mails, each a localization key with the theme's name.
	/// </summary>
	public static class ActivitiesConfig
	{
		/// <summary>The title of the mail that pays a theme's leftover items when it ends.</summary>
		public static string GetMailExpiredTitle(string name)
		{
			return Mail.Localize("Mail_ThemeExpiredTitle", name);
		}

		public static string GetMailExpiredContent(string name)
		{
			return Mail.Localize("Mail_ThemeExpiredContent", name);
		}

		/// <summary>The title of a week card's daily reward mail.</summary>
		public static string GetMailDailyTitle(string name)
		{
			return Mail.Localize("Mail_WeekCardDailyTitle", name);
		}
	}
}
