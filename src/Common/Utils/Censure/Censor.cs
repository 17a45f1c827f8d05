/*
 * Reports whether text starts with a dictionary word, either alone or after any dictionary prefix,
 * ignoring case. Entries are used as unescaped regex patterns, and only the start of the string is
 * checked.
 */
using System.Text.RegularExpressions;

namespace Common.Utils.Censure
{
    public static class Censor
	{
		public static bool ContainsObsceneLanguage(string str)
		{
			foreach (var word in CensorDictionary.Badwords)
			{
				var regex = new Regex(string.Format("^{0}", word), RegexOptions.IgnoreCase);
				if (regex.IsMatch(str))
					return true;

				foreach (var pretex in CensorDictionary.Pretex)
				{
					regex = new Regex(string.Format("^{0}{1}", pretex, word), RegexOptions.IgnoreCase);
					if (regex.IsMatch(str))
						return true;
				}
			}

			return false;
		}
	}
}
