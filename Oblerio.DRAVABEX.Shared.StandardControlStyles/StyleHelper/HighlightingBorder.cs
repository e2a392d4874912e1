/*
 * A Border that adds nothing; only its type differs.
 */
using System.Windows.Controls;
using System.Windows;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.StyleHelper
{
    public class HighlightingBorder : Border
    {
    }
}
