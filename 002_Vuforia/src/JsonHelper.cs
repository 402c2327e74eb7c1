/*
 * Reads and writes top-level JSON arrays with JsonUtility by wrapping them in an object whose
 * array field is named Items, as in {"Items":[...]}.
 */
using UnityEngine;

public static class JsonHelper {
	public static T[] FromJson<T>(string json)
	{
		Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(json);
		return wrapper.Items;
	}
	
	public static string ToJson<T>(T[] array)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.Items = array;
		return UnityEngine.JsonUtility.ToJson(wrapper);
	}

	[System.Serializable]
	private class Wrapper<T>
	{
		public T[] Items;
	}
}
