using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FrozenFramework.Localization
{
	/// <summary>
	/// Texts by key from the tables in Resources/Strings, one "Key=text" line each, a table for each
	/// language.
	/// </summary>
	public static class Strings<TKey>
	{
		private static Dictionary<string, Dictionary<string, string>> _tables;

		private static Dictionary<string, Dictionary<string, string>> Tables
		{
			get
			{
				if (_tables == null)
				{
					_tables = Resources.LoadAll("Strings").Cast<TextAsset>().ToDictionary(t => t.name, t => t.text
						.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
						.Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]));
				}
				return _tables;
			}
		}

		/// <summary>
		/// The system language where it has a table, else English.
		/// </summary>
		public static SystemLanguage? MyLanguage
		{
			get { return Tables.ContainsKey(Application.systemLanguage.ToString()) ? Application.systemLanguage : SystemLanguage.English; }
		}

		public static string Get(TKey key)
		{
			return Tables[MyLanguage.ToString()][key.ToString()];
		}
	}
}
