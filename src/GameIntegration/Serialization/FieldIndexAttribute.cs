/*
 * Marks a field with a serialization column index, limited to 0–255 as a byte, plus an optional
 * condition type that the single-argument constructor leaves null.
 */
using System;

namespace Assets.GameIntegration.Serialization
{
	[AttributeUsage(AttributeTargets.Field)]
	public class FieldIndexAttribute : Attribute
	{
		public byte PropertyIndex;
		public Type VisibleConditionType;
        
		public FieldIndexAttribute(byte propertyIndex) : this(propertyIndex, null)
		{
		}
		
		public FieldIndexAttribute(byte propertyIndex, Type visibleConditionType)
		{
			PropertyIndex = propertyIndex;
			VisibleConditionType = visibleConditionType;
		}
	}
}
