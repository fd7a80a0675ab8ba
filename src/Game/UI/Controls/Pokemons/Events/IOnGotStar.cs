
/*
 * Event contract with one parameterless method, OnGotStar, for star notifications.
 */
namespace Assets.Game.UI.Controls.Pokemons.Events
{
	public interface IOnGotStar
	{
		void OnGotStar();
	}
}
