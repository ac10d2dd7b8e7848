// Stand-in for the engine's script-language list (UnityScript.Lang.Array), which cannot be had here:
// an ArrayList-like list with the members the project calls.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly ArrayList Items = new ArrayList();
		public Array() { }
		public Array(IEnumerable Values) { foreach (object v in Values) Items.Add(v); }
		public static implicit operator Array(string[] Values) { return new Array(Values); }
		public static implicit operator Array(System.Array Values) { return new Array(Values); }
		public int length { get { return Items.Count; } }
		public object this[int Index] { get { return Items[Index]; } set { Items[Index] = value; } }
		public void Add(object Value) { Items.Add(Value); }
		public void RemoveAt(int Index) { Items.RemoveAt(Index); }
		public void Clear() { Items.Clear(); }
		public System.Array ToBuiltin(Type Type) { return Items.ToArray(Type); }
		public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
	}
}
