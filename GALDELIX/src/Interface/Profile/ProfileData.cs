/*
 * Turns raw profile values into display text: a 1–5 rating into a localized label, birth dates and
 * packed numeric dates into text formatted for the current culture, and a JSON key into a
 * present-and-non-empty check. Before building a DateTime, the date methods clamp the month and
 * day into range. They also strip everything up to the first comma, plus the space after it, from
 * long-date output. No state is kept between calls.
 */
using System;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Core;

namespace GALDELIX.Interface.Profile
{
    public static class ProfileData
    {
        /// <summary>
        /// Any value outside 1–5 yields an empty string.
        /// </summary>
        public static string GetBadCategory( int p )
        {
            switch ( p )
            {
            case 1:
                return Localizations.VeryNegative;
            case 2:
                return Localizations.Negative;
            case 3:
                return Localizations.Neutral;
            case 4:
                return Localizations.Compromisable;
            case 5:
                return Localizations.Positive;
            default:
                return "";
            }
        }
        public static string GetBDate( string bd )
        {
            var a = bd.Split( '.' );
            // With only day.month given there is no year, so 2000 is used; being a leap year it
            // lets 29.2 parse, and only month and day are then shown via "M".
            var i = a.Length == 3 ? int.Parse( a[ 2 ] ) : 2000;
            var d = new DateTime( i, int.Parse( a[ 1 ] ), int.Parse( a[ 0 ] ) );
            if ( a.Length == 3 )
            {
                bd = d.ToString( "D" );
                // Drops the text before the first comma and the following space, e.g. a leading
                // weekday in the long date pattern.
                if ( bd.IndexOf( ',' ) > -1 )
                    bd = bd.Remove( 0, bd.IndexOf( ',' ) + 2 );
            }
            else
                bd = d.ToString( "M" );
            return bd;
        }
        /// <summary>
        /// Values below 10000 are read as MMDD and larger ones as YYYYMMDD; below 100 there is no
        /// month, so nothing is shown.
        /// </summary>
        public static string GetStartDate( double value )
        {
            if ( value < 100 )
                return "";
            if ( value < 10000 )
            {
                // For example, 1231 gives m = 12 and d = 31.
                var m = Math.Floor( value / 100 );
                var d = value - m * 100;
                if ( m > 12 ) m = 12;
                if ( m == 2 )
                {
                    if ( d > 29 ) d = 29;
                }
                else if ( m == 4 || m == 6 || m == 9 || m == 11 )
                {
                    if ( d > 30 ) d = 30;
                }
                else
                {
                    if ( d > 31 ) d = 31;
                }
                if ( d != 0 )
                {
                    var dt1 = DateTime.Now;
                    // Takes the current year only if it is a leap year, otherwise 2000, so
                    // February 29 can always be built.
                    dt1 = new DateTime( DateTime.IsLeapYear( dt1.Year ) ? dt1.Year : 2000, Convert.ToInt32( m ), Convert.ToInt32( d ) );
                    return dt1.ToString( "M" );
                }
                return "";
            }
            else
            {
                // For example, 19900215 gives y = 1990, m = 2 and d = 15.
                var y = Math.Floor( value / 10000 );
                var m = Math.Floor( ( value - y * 10000 ) / 100 );
                var d = value - y * 10000 - m * 100;
                if ( y > DateTime.Now.Year ) y = DateTime.Now.Year;
                if ( m > 12 ) m = 12;
                if ( m == 2 )
                {
                    if ( y % 4 != 0 )
                    {
                        if ( d > 28 ) d = 28;
                    }
                    else if ( d > 29 )
                        d = 29;
                }
                else if ( m == 4 || m == 6 || m == 9 || m == 11 )
                {
                    if ( d > 30 ) d = 30;
                }
                else
                {
                    if ( d > 31 ) d = 31;
                }
                if ( m == 0 )
                {
                    // Month 0 means only the year is known; for ru, uk and be a localized year
                    // suffix is appended.
                    var dt0 = new DateTime( Convert.ToInt32( y ), 1, 1 );
                    string s0 = dt0.ToString( "yyyy" );
                    if ( API.Lang == "ru" || API.Lang == "uk" || API.Lang == "be" ) s0 += " " + Localizations.G;
                    return s0;
                }
                else if ( d == 0 )
                {
                    // Day 0 means the year and month are known, shown with the "Y" pattern.
                    var dt = new DateTime( Convert.ToInt32( y ), Convert.ToInt32( m ), 1 );
                    return dt.ToString( "Y" );
                }
                else
                {
                    var dt = new DateTime( Convert.ToInt32( y ), Convert.ToInt32( m ), Convert.ToInt32( d ) );
                    string s = dt.ToString( "D" );
                    if ( s.IndexOf( ',' ) > -1 )
                        s = s.Remove( 0, s.IndexOf( ',' ) + 2 );
                    return s;
                }
            }
        }
        public static bool GetField( JToken js, string key )
        {
            var t = js[ key ];
            // False when the key is absent or its value converts to an empty string.
            return t != null && ( string ) t != "";
        }
    }
}
