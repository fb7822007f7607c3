using System;

namespace Recovery.FileSystems
{
    class Util
    {
        public static string GetTime(ushort Time)
        {
            string result = "";
            ushort temphour = 0;
            ushort tempminute = 0;
            //bits 0 - 4: 2-second count, valid value range 0-29 decoding as 0-58
            //bits 5 - 10: minutes, valid value range 0-59
            //bits 11 - 15: hours, valid value range 0-23

            temphour = (ushort)(Time & 0xF800); //this masks the hour
            // Moves the hour field down to bits 0-4. For example, Time 0x78A0 gives hour 15 and
            // minute 5.
            temphour >>= 11;

            // Holds the 24-hour value so AM/PM can be chosen after the hour is reduced modulo 12.
            tempminute = temphour;
            // Prints the hour modulo 12 and the minute without padding, and ignores the seconds,
            // so 15:05 becomes "3:5 PM".
            result += (temphour % 12);

            temphour = (ushort)(Time & 0x7E0); //this masks the minute
            temphour >>= 5;
            result += ":" + temphour;

            if (tempminute < 12)
                result += " AM";
            else
                result += " PM";

            return result;
        }
        public static string GetDate(ushort Date)
        {
            string result = "";
            ushort tempyear = 0;
            //bits 0 - 4: day of month, valid value range 1-31 inclusive.
            //bits 5 - 8: month of year, 1 = January, valid value range 1-12 inclusive.
            //bits 9 - 15: count of years from 1980, valid value range 0-127 inclusive(1980-2107).

            tempyear = (ushort)(Date & 0xFE00); //this masks the year
            tempyear >>= 9;
            // For example, Date 0x5A21 has year field 45 (2025), month 1 and day 1, which gives
            // "1/1/2025".
            tempyear += 1980;

            string year = tempyear.ToString();

            tempyear = (ushort)(Date & 0x1E0); //this masks the month
            tempyear >>= 5;

            string month = tempyear.ToString();

            tempyear = (ushort)(Date & 0x1F); //this masks the day
            string day = tempyear.ToString();

            // The result is month/day/year without zero padding. Field values are not
            // range-checked.
            result = month + "/" + day + "/" + year;


            return result;
        }

        public static DateTime GetDateTime(ushort Date)
        {
            try
            {

                int day, month, year;

                ushort tempyear = 0;
                //bits 0 - 4: day of month, valid value range 1-31 inclusive.
                //bits 5 - 8: month of year, 1 = January, valid value range 1-12 inclusive.
                //bits 9 - 15: count of years from 1980, valid value range 0-127 inclusive(1980-2107).

                tempyear = (ushort)(Date & 0xFE00); //this masks the year
                tempyear >>= 9;
                tempyear += 1980;
                year = tempyear;

                tempyear = (ushort)(Date & 0x1E0); //this masks the month
                tempyear >>= 5;
                month = tempyear;

                // A month of 0 is mapped to 1 so the DateTime constructor accepts it. A day of 0
                // or a month above 12 still throws.
                if (month == 0)  //January is 1, not 0
                    month = 1;

                tempyear = (ushort)(Date & 0x1F); //this masks the day
                day = tempyear;

                return new DateTime(year, month, day);
            }
            catch
            {
                // Any value DateTime rejects ends up here and returns this fixed date, which
                // callers cannot tell apart from a real one.
                return new DateTime(2006, 03, 26);

            }

        }

        public static string GetLongName(byte[] buffer)
        {
            
            return "";
        }
    }
}
