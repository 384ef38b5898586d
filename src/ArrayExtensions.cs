/*
 * Static extension helpers for arrays: random picks through UnityEngine.Random, a linear search,
 * in-place Fisher-Yates shuffles for one- and two-dimensional arrays, a per-element action loop
 * and a lazy range filter over any sequence. The two-dimensional shuffle treats the grid as one
 * flat run by way of GetAt and SetAt, in which the first dimension varies fastest.
 */
using System;
using System.Collections.Generic;

public static class ArrayExtensions
{
		public static T RandomElement<T>(this T[] array)
		{
			// An empty array yields default(T) rather than throwing, so a caller cannot tell it
			// apart from a stored default value.
			if (array.Length == 0)
				return default(T);

			return array[UnityEngine.Random.Range(0, array.Length)];
		}

		public static int RandomIndex<T>(this T[] array)
		{
			if (array.Length == 0)
				return -1;

			return UnityEngine.Random.Range(0, array.Length);
		}

		public static int FindIndexOf<T>(this T[] array, T element)
		{
			var length = array.Length;
			for (var i = 0; i < length; i++)
			{
				// Returns the first match, so later duplicates are never reached.
				if (array[i].Equals(element))
					return i;
			}
			return -1;
		}

		public static void Shuffle<T>(this T[] array)
		{
			for (var n = array.Length; n > 1;)
			{
				--n;
				// The integer Range excludes its maximum, so pos runs from 0 to n and an element
				// may swap with itself, as Fisher-Yates requires.
				var pos = UnityEngine.Random.Range(0, n + 1);

				var temp = array[pos];
				array[pos] = array[n];
				array[n] = temp;

			}
		}

		public static void Shuffle<T>(this T[,] array)
		{
			for (var n = array.Length; n > 1;)
			{
				--n;
				var pos = UnityEngine.Random.Range(0, n + 1);

				var temp = array.GetAt(pos);
				array.SetAt(array.GetAt(n), pos);
				array.SetAt(temp, n);

			}
		}

		public static T GetAt<T>(this T[,] array, int index)
		{
			var width = array.GetLength(0);
			// Example: width 3 and index 7 give i = 2 and j = 1, which is element [1, 2].
			var i = index / width;
			var j = index - i * width;
			return array[j, i];
		}

		public static void SetAt<T>(this T[,] array, T value, int index)
		{
			var width = array.GetLength(0);
			var i = index / width;
			var j = index - i * width;
			array[j, i] = value;
		}

		public static void ForEach<T>(this T[] array, Action<T> action)
		{
			var length = array.Length;
			for (var i = 0; i < length; i++)
			{
				action.Invoke(array[i]);
			}
		}

		[Obsolete("Use instead Linq extencions Skip and Take methods e.g. array.Skip(start).Take(count)")]
		public static IEnumerable<T> SubArray<T>(this IEnumerable<T> array, int start, int count)
		{
			var i = 0;
			// Yields items at positions start through start + count - 1 and stops reading the
			// source once it passes that range.
			var stop = start + count;
			foreach (var item in array)
			{
				if (i < start)
				{
					i++;
					continue;
				}

				if (i >= stop)
					break;

				i++;
				yield return item;
			}
		}
}
