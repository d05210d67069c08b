/*
 * Carries the minimum data describing a unit inside a present: id, name, warrior type and rarity,
 * all as auto-properties.
 */
using System;
namespace Evmelio.Api.Present
{
    [Serializable]
    public class UnitMinimum
    {
        public UnitMinimum()
        {
        }

        #region Json Property
        public int unit_id { get; set; }
        public string name { get; set; }
        public int warrior_type { get; set; }
        public int rarity { get; set; }
        #endregion
    }
}
