/*
 * Plain data object with four settable auto-properties and no behavior.
 */
using System;

namespace i团购
{
    public class Pug
    {
        public string Name { get; set; }
        public string EName { get; set; }
        public DateTime Birthday { get; set; }
        public string FavoriteToy { get; set; }
    }
}
