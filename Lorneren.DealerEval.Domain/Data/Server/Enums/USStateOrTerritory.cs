/*
 * Fixed list of the US states, the District of Columbia and five territories, built as a
 * SmartEnum. Each entry has a display name, an integer value from 1 to 56 and a two-letter
 * abbreviation. The static readonly fields are the entries themselves; Ardalis.SmartEnum gathers
 * them into List, and GetAll returns that list sorted by value. Because the constructor is
 * private, no other entries can be created at run time.
 */
using System.Collections.Generic;
using System.Linq;
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums
{
    public class USStateOrTerritory : SmartEnum<USStateOrTerritory>
    {
        /// <summary>
        /// Two-letter postal code, set once in the constructor and never changed afterwards; every
        /// entry's code is different from all the others.
        /// </summary>
        public string Abbreviation { get; }

        /// <summary>
        /// Private, so the 56 static fields are the only instances. Name and value pass to the
        /// SmartEnum base, which supplies Name, Value and lookups such as FromValue and FromName.
        /// </summary>
        private USStateOrTerritory(string name, int value, string abbreviation)
            : base(name, value)
        {
            Abbreviation = abbreviation;
        }

        /// <summary>
        /// Values run from 1 to 56 with no gaps or repeats, each one higher than the field above
        /// it.
        /// </summary>
        public static readonly USStateOrTerritory Alabama = new(nameof(Alabama), 1, "AL");
        public static readonly USStateOrTerritory Alaska = new(nameof(Alaska), 2, "AK");
        public static readonly USStateOrTerritory Arizona = new(nameof(Arizona), 3, "AZ");
        public static readonly USStateOrTerritory Arkansas = new(nameof(Arkansas), 4, "AR");
        /// <summary>
        /// Names with spaces are passed as literal text, so Name here is "American Samoa" and not
        /// the field name. Its value of 5 puts it after Arkansas (4), even though it comes before
        /// Arizona by name.
        /// </summary>
        public static readonly USStateOrTerritory AmericanSamoa = new("American Samoa", 5, "AS");
        public static readonly USStateOrTerritory California = new(nameof(California), 6, "CA");
        public static readonly USStateOrTerritory Colorado = new(nameof(Colorado), 7, "CO");
        public static readonly USStateOrTerritory Connecticut = new(nameof(Connecticut), 8, "CT");
        public static readonly USStateOrTerritory Delaware = new(nameof(Delaware), 9, "DE");
        /// <summary>
        /// District of Columbia has value 10, so it sits between Delaware (9) and Florida (11) in
        /// GetAll's order.
        /// </summary>
        public static readonly USStateOrTerritory DistrictOfColumbia = new("District of Columbia", 10, "DC");
        public static readonly USStateOrTerritory Florida = new(nameof(Florida), 11, "FL");
        public static readonly USStateOrTerritory Georgia = new(nameof(Georgia), 12, "GA");
        public static readonly USStateOrTerritory Guam = new(nameof(Guam), 13, "GU");
        public static readonly USStateOrTerritory Hawaii = new(nameof(Hawaii), 14, "HI");
        public static readonly USStateOrTerritory Idaho = new(nameof(Idaho), 15, "ID");
        public static readonly USStateOrTerritory Illinois = new(nameof(Illinois), 16, "IL");
        public static readonly USStateOrTerritory Indiana = new(nameof(Indiana), 17, "IN");
        public static readonly USStateOrTerritory Iowa = new(nameof(Iowa), 18, "IA");
        public static readonly USStateOrTerritory Kansas = new(nameof(Kansas), 19, "KS");
        public static readonly USStateOrTerritory Kentucky = new(nameof(Kentucky), 20, "KY");
        public static readonly USStateOrTerritory Louisiana = new(nameof(Louisiana), 21, "LA");
        public static readonly USStateOrTerritory Maine = new(nameof(Maine), 22, "ME");
        public static readonly USStateOrTerritory Maryland = new(nameof(Maryland), 23, "MD");
        public static readonly USStateOrTerritory Massachusetts = new(nameof(Massachusetts), 24, "MA");
        public static readonly USStateOrTerritory Michigan = new(nameof(Michigan), 25, "MI");
        public static readonly USStateOrTerritory Minnesota = new(nameof(Minnesota), 26, "MN");
        public static readonly USStateOrTerritory Mississippi = new(nameof(Mississippi), 27, "MS");
        public static readonly USStateOrTerritory Missouri = new(nameof(Missouri), 28, "MO");
        public static readonly USStateOrTerritory Montana = new(nameof(Montana), 29, "MT");
        public static readonly USStateOrTerritory Nebraska = new(nameof(Nebraska), 30, "NE");
        public static readonly USStateOrTerritory Nevada = new(nameof(Nevada), 31, "NV");
        public static readonly USStateOrTerritory NewHampshire = new("New Hampshire", 32, "NH");
        public static readonly USStateOrTerritory NewJersey = new("New Jersey", 33, "NJ");
        public static readonly USStateOrTerritory NewMexico = new("New Mexico", 34, "NM");
        public static readonly USStateOrTerritory NewYork = new("New York", 35, "NY");
        public static readonly USStateOrTerritory NorthCarolina = new("North Carolina", 36, "NC");
        public static readonly USStateOrTerritory NorthDakota = new("North Dakota", 37, "ND");
        /// <summary>
        /// Northern Mariana Islands uses the code MP, which is not made from the letters of its
        /// name, so Abbreviation can't be derived from Name.
        /// </summary>
        public static readonly USStateOrTerritory NorthernMarianaIslands = new("Northern Mariana Islands", 38, "MP");
        public static readonly USStateOrTerritory Ohio = new(nameof(Ohio), 39, "OH");
        public static readonly USStateOrTerritory Oklahoma = new(nameof(Oklahoma), 40, "OK");
        public static readonly USStateOrTerritory Oregon = new(nameof(Oregon), 41, "OR");
        public static readonly USStateOrTerritory Pennsylvania = new(nameof(Pennsylvania), 42, "PA");
        public static readonly USStateOrTerritory PuertoRico = new("Puerto Rico", 43, "PR");
        public static readonly USStateOrTerritory RhodeIsland = new("Rhode Island", 44, "RI");
        public static readonly USStateOrTerritory SouthCarolina = new("South Carolina", 45, "SC");
        public static readonly USStateOrTerritory SouthDakota = new("South Dakota", 46, "SD");
        public static readonly USStateOrTerritory Tennessee = new(nameof(Tennessee), 47, "TN");
        public static readonly USStateOrTerritory Texas = new(nameof(Texas), 48, "TX");
        public static readonly USStateOrTerritory Utah = new(nameof(Utah), 49, "UT");
        /// <summary>
        /// U.S. Virgin Islands (50, VI) sits between Utah (49) and Vermont (51).
        /// </summary>
        public static readonly USStateOrTerritory USVirginIslands = new("U.S. Virgin Islands", 50, "VI");
        public static readonly USStateOrTerritory Vermont = new(nameof(Vermont), 51, "VT");
        public static readonly USStateOrTerritory Virginia = new(nameof(Virginia), 52, "VA");
        public static readonly USStateOrTerritory Washington = new(nameof(Washington), 53, "WA");
        public static readonly USStateOrTerritory WestVirginia = new(nameof(WestVirginia), 54, "WV");
        public static readonly USStateOrTerritory Wisconsin = new(nameof(Wisconsin), 55, "WI");
        public static readonly USStateOrTerritory Wyoming = new(nameof(Wyoming), 56, "WY");

        /// <summary>
        /// Sorts List by Value, so callers get the order 1 to 56: Alabama, Alaska, Arizona,
        /// Arkansas, American Samoa, California and so on. Each call builds a new deferred OrderBy
        /// over the same instances, and the sort runs only when the result is enumerated.
        /// </summary>
        public static IEnumerable<USStateOrTerritory> GetAll() => SmartEnum<USStateOrTerritory>.List.OrderBy(x => x.Value);
    }
}
