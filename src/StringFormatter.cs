using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Replaces each %token% in a text with the answer of the first parser that answers it.
/// </summary>
public class StringFormatter
{
	/// <summary>
	/// Answers the text for a token (with its percent signs, as "%score%"), or null when it does not know it.
	/// </summary>
	public delegate string ParseString(ref string key);

	private static StringFormatter instance;

	private List<ParseString> parsers = new List<ParseString>();

	public static StringFormatter Instance
	{
		get
		{
			if (instance == null)
				instance = new StringFormatter();
			return instance;
		}
	}

	/// <summary>
	/// Adds a parser asked for every text, after the custom one and those added before it.
	/// </summary>
	public void AddStringParser(ParseString parser)
	{
		parsers.Add(parser);
	}

	/// <summary>
	/// Formats the text: the custom parser is asked first, then the added ones in order; unanswered tokens stay as they are.
	/// </summary>
	public string FormatString(string text, ParseString custom)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		StringBuilder result = new StringBuilder();
		int pos = 0;
		while (pos < text.Length)
		{
			int open = text.IndexOf('%', pos);
			int close = open < 0 ? -1 : text.IndexOf('%', open + 1);
			if (close < 0)
			{
				result.Append(text, pos, text.Length - pos);
				break;
			}
			result.Append(text, pos, open - pos);

			string key = text.Substring(open, close - open + 1);
			string answer = Parse(ref key, custom);
			if (answer != null)
			{
				result.Append(answer);
				pos = close + 1;
			}
			else
			{
				// not a token: keep the text, the closing % may open the next one
				result.Append(text, open, close - open);
				pos = close;
			}
		}
		return result.ToString();
	}

	private string Parse(ref string key, ParseString custom)
	{
		string answer = null;
		if (custom != null)
			answer = custom(ref key);
		for (int i = 0; answer == null && i < parsers.Count; ++i)
			answer = parsers[i](ref key);
		return answer;
	}
}
