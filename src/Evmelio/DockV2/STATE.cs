/*
 * States numbered in steps of ten from 0 to 200, plus three extra names that reuse existing values
 * instead of adding new ones.
 */
namespace Evmelio.DockV2
{
    public enum STATE
    {
        NONE = 0,
        STATE_010 = 10,
        STATE_020 = 20,
        STATE_030 = 30,
        STATE_040 = 40,
        STATE_050 = 50,
        STATE_060 = 60,
        STATE_070 = 70,
        STATE_080 = 80,
        STATE_090 = 90,
        STATE_100 = 100,
        STATE_110 = 110,
        STATE_120 = 120,
        STATE_130 = 130,
        STATE_140 = 140,
        STATE_150 = 150,
        STATE_160 = 160,
        STATE_170 = 170,
        STATE_180 = 180,
        STATE_190 = 190,
        STATE_200 = 200,
        /// <summary>
        /// CLOSE, OPEN and TEST reuse the values of NONE, STATE_010 and STATE_050, so each pair
        /// compares equal and ToString may print either name.
        /// </summary>
        CLOSE = NONE,
        OPEN = STATE_010,
        TEST = STATE_050,
    }
}
