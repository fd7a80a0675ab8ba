/*
 * Lets an object write itself to an IPropertyWriter and read itself back from an IPropertyReader.
 */
using Assets.GameIntegration.Serialization;

namespace Assets.GameIntegration.Serialization
{
	public interface ISerialize
	{
		void Write(IPropertyWriter writer);

		void Read(IPropertyReader reader);
	}
}
