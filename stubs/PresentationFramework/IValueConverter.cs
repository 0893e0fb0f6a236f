// Stand-in for the host's WPF (PresentationFramework), which doesn't run here: only the interface that the converters implement.
using System.Globalization;

namespace System.Windows.Data
{
	public interface IValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);

		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}
}
