/*
 * Splits parameter text at commas and trims quotes and spaces from both ends of each piece,
 * keeping the original text. Example: "'A', \"B\"" gives Params A and B, while empty text gives
 * one empty entry.
 */
using System;

namespace PPC.Protocol
{
	public class RequestParameterInfo
	{		
		public string[] Params { get; private set; }
		public string OriginParameter { get; private set; }

		public RequestParameterInfo(string originParameter, string[] parameters)
		{
			OriginParameter = originParameter;
			Params = parameters;
		}

		public static RequestParameterInfo Parse(string parameterText)
		{			
			var p = parameterText.Split(',');				
			for (int i = 0, count = p.Length; i < count; i++)
			{
				p[i] = p[i].Trim(new char[] { '\'', ' ', '"' });
			}
			var obj = new RequestParameterInfo(parameterText, p);
			return obj;
		}

		public readonly static RequestParameterInfo Empty = new RequestParameterInfo(string.Empty , new string[0]);
	}
}
