/*
 * Converts decimal values and decimal-place counts between units named by strings.
 */
namespace Oblerio.DRAVABEX.Shared.Controls
{
	public interface IUnitConverter
	{
		decimal ConvertValue(decimal value, string oldUnit, string newUnit);
		int ConvertDecimalPlaces(int decimalPlaces, int initialDecimalPlaces, string initialUnit, string oldUnit, string newUnit);
	}
}
