/*
 * Pairs an integer rarity with three values kept as strings, all stored and returned unchanged.
 */
namespace Evmelio.Api.Rebuild
{
    public class RarityUpRates
    {
        private int _rarity;
        /// <summary>
        /// rate, max_correction and count_correction are text, so a caller doing math must parse
        /// them; a null or non-numeric string fails at that parse, not here.
        /// </summary>
        private string _rate;
        private string _max_correction;
        private string _count_correction;

        public int rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }

        public string rate
        {
            get { return _rate; }
            set { _rate = value; }
        }

        public string max_correction
        {
            get { return _max_correction; }
            set { _max_correction = value; }
        }

        public string count_correction
        {
            get { return _count_correction; }
            set { _count_correction = value; }
        }
    }
}
