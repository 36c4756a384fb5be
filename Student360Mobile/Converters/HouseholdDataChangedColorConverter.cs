/*
 * Highlights a field in an orange theme color when the converter parameter holds two differing
 * values joined by a pipe, and leaves it transparent otherwise. The bound value is ignored.
 */
using Student360Mobile.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class HouseholdDataChangedColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string dataPair = parameter as string;
            if (!string.IsNullOrEmpty(dataPair))
            {
                // "old|new" with differing halves gives orange and "same|same" gives transparent.
                // A parameter with no pipe or with extra pipes fails the length check and stays
                // transparent.
                string[] data = dataPair.Split('|');
                if (data.Length == 2)
                { 
                    if (data[0] != null && data[1] != null && data[0] != data[1])
                        return IxroliaColors.IxroliaOrange;
                }
            }
            return Color.Transparent;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
