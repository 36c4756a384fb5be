/*
 * Supplies a lookup list chosen by the converter parameter and ignores the bound value:
 * "Relationship" returns Globals.RelationshipList, and any other name returns an empty list.
 */
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class GetLookupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<LookUpData> returnList = new List<LookUpData>();

            if (parameter.ToString() == "Relationship")
            {
                // The global list object itself is returned rather than a copy.
                returnList = Globals.RelationshipList;
            }

            return returnList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
