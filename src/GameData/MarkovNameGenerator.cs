using System.Collections.Generic;
using UnityEngine;

namespace GameData
{
	/// <summary>
	/// Makes up player names from a chain of letters: each pair of letters leads to the letters
	/// that followed it in the sample names, '.' ending a name.
	/// </summary>
	public class MarkovNameGenerator
	{
		static readonly string[] Samples = {
			"alexa", "andrew", "anton", "arthur", "bella", "boris", "carla", "daniel", "darina", "denis",
			"diana", "dmitry", "elena", "emily", "felix", "gloria", "igor", "irina", "ivan", "julia",
			"karina", "kevin", "kira", "laura", "leon", "marco", "maria", "marina", "martin", "maxim",
			"nadia", "nikita", "nora", "oliver", "olga", "oscar", "pavel", "roman", "sasha", "sergei",
			"simon", "sofia", "tamara", "victor", "vera", "yana"
		};

		private readonly List<string> _starts = new List<string>();
		private readonly Dictionary<string, List<char>> _next = new Dictionary<string, List<char>>();

		public static MarkovNameGenerator CreateDefault()
		{
			MarkovNameGenerator generator = new MarkovNameGenerator();

			for (int i = 0; i < Samples.Length; i++)
				generator.Train(Samples[i]);

			return generator;
		}

		private void Train(string name)
		{
			string word = name + ".";
			_starts.Add(word.Substring(0, 2));

			for (int i = 2; i < word.Length; i++)
			{
				string key = word.Substring(i - 2, 2);

				if (!_next.ContainsKey(key))
					_next[key] = new List<char>();

				_next[key].Add(word[i]);
			}
		}

		/// <summary>
		/// A new name of 4 to 10 letters; too short, too long or a sample name is drawn again.
		/// </summary>
		public string GetNextName()
		{
			string name = Samples[0];

			for (int attempt = 0; attempt < 100; attempt++)
			{
				string word = _starts[Random.Range(0, _starts.Count)];
				List<char> next;

				while (word.Length <= 10 && _next.TryGetValue(word.Substring(word.Length - 2), out next))
				{
					char c = next[Random.Range(0, next.Count)];

					if (c == '.')
						break;

					word += c;
				}

				if (word.Length >= 4 && word.Length <= 10 && System.Array.IndexOf(Samples, word) < 0)
				{
					name = word;
					break;
				}
			}

			return char.ToUpper(name[0]) + name.Substring(1);
		}
	}
}
