/*
 * Reads values back by byte property index, with one method for each kind of value, matching what
 * IPropertyWriter writes; ISerialize types read themselves through it. Because the index is a
 * byte, one object can have at most 256 distinct properties.
 */
using System;
using System.Collections.Generic;
using Assets.GameIntegration.Serialization;
using UnityEngine;

namespace Assets.GameIntegration.Serialization
{
	public interface IPropertyReader
	{
		int[] ReadIntArray(byte propertyIndex);

		bool[] ReadBoolArray(byte propertyIndex);

		string[] ReadStringArray(byte propertyIndex);

		Vector3[] ReadVector3Array(byte propertyIndex);

		Vector2[] ReadVector2Array(byte propertyIndex);

		byte[] ReadByteArray(byte propertyIndex);

		byte[,] ReadByteArray2(byte propertyIndex);

		T[,] ReadArray2<T>(byte propertyIndex) where T : ISerialize, new();

		/// <summary>
		/// Returns a list of plain struct values, the counterpart of WriteValues&lt;T&gt;.
		/// </summary>
		List<T> ReadValue<T>(byte propertyIndex) where T : struct;

		T[] ReadArray<T>(byte propertyIndex) where T : ISerialize, new();

		/// <summary>
		/// Fills a list the caller supplies, so, unlike ReadList, it does not require T to have a
		/// parameterless constructor.
		/// </summary>
		void ReadListTo<T>(byte propertyIndex, List<T> list) where T : ISerialize;

		List<T> ReadList<T>(byte propertyIndex) where T : ISerialize, new();

		List<ISerialize> ReadList(Type type, byte propertyIndex);

		T Read<T>(byte propertyIndex) where T : ISerialize, new();

		Quaternion ReadQuaternion(byte propertyIndex);

		DateTime ReadDateTime(byte propertyIndex);

		Vector3 ReadVector3(byte propertyIndex);

		T ReadEnum<T>(byte propertyIndex) where T : struct;

		string ReadString(byte propertyIndex);

		bool ReadBool(byte propertyIndex);

		int ReadInt(byte propertyIndex);

		byte ReadByte(byte propertyIndex);

		long ReadLong(byte propertyIndex);

		float ReadFloat(byte propertyIndex);

		void CheckErrors();
	}
}
