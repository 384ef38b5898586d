/*
 * Keeps a list of elements and a separate list of indices into it; the indexer resolves position i
 * through idexers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Geometry
{
	[System.Serializable]
	public class IndexedArray<T>
	{
		public List<T> elements = new List<T>();
		public List<int> idexers = new List<int>();

		public T this[int i]
		{
			get
			{
				return elements[idexers[i]];
			}
		}
		
		public void Append(IndexedArray<T> array)
		{
			// Append shifts the other array's indices by this array's old element count; with 3
			// existing elements, its index 0 becomes 3, so it still points at its own element.
			int s = elements.Count;
			
			elements.AddRange(array.elements);
			
			for (int i = 0 ; i < array.idexers.Count ; ++i)
			{
				idexers.Add(array.idexers[i] + s);
			}
		}
		
		/// <summary>
		/// ToArray expands the indices into a flat array, one entry per index, so repeated indices
		/// repeat their elements.
		/// </summary>
		public T[] ToArray()
		{
			var array = new T[idexers.Count];
			for (int i = 0 ; i < idexers.Count ; ++i)
			{
				array[i] = this[i];
			}
			return array;
		}
	}
	
	public class IndexedColor32 : IndexedArray<Color32>
	{		
		
	}
}
