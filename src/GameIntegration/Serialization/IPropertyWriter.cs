/*
 * Writes values under byte property indexes, and ToArray returns the encoded bytes; ISerialize
 * types write their own properties through it. IPropertyReader has matching reads, such as
 * ReadQuaternion for Write(Quaternion).
 */
using System;
using System.Collections.Generic;
using Assets.GameIntegration.Serialization;
using UnityEngine;

namespace Assets.GameIntegration.Serialization
{
	public interface IPropertyWriter
	{
		byte[] ToArray();

		void Write(byte propertyIndex, Quaternion value);

		void Write(byte propertyIndex, DateTime value);

		void Write(byte propertyIndex, Vector3 value);

		void Write(byte propertyIndex, string value);

		void Write(byte propertyIndex, bool value);

		void Write(byte propertyIndex, int value);

		void Write(byte propertyIndex, byte value);

		void Write(byte propertyIndex, long value);

		void Write(byte propertyIndex, float value);

		void WriteEnum<T>(byte propertyIndex, T value) where T : struct;

		void Write<T>(byte propertyIndex, T value) where T : ISerialize;

		/// <summary>
		/// Writes struct values as a single property; ReadValue&lt;T&gt; reads them back as a list.
		/// </summary>
		void WriteValues<T>(byte propertyIndex, IList<T> values) where T : struct;

		void WriteValues(byte propertyIndex, IList<string> values);

		void WriteList<T>(byte propertyIndex, IList<T> values) where T : ISerialize;

		/// <summary>
		/// Writes a two-dimensional byte grid; ReadByteArray2 is the matching read.
		/// </summary>
		void WriteValues2(byte propertyIndex, byte[,] values);

		void WriteArray2<T>(byte propertyIndex, T[,] values) where T : ISerialize;
	}
}
