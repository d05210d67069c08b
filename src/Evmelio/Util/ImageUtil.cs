/*
 * Maps numeric codes for range type, field type, rarity, match level and limit-break state to
 * sprite names, returning the empty string where a code has no sprite, except that match level
 * falls back to a zero-star sprite and the limit icons to a none sprite. Each string overload
 * parses its argument with int.Parse, so non-numeric text throws FormatException, and then calls
 * the int overload.
 */
namespace Evmelio.Util
{
    public static class ImageUtil
    {
        public static string GetSpriteNameByRangeType(string type)
        {
            return GetSpriteNameByRangeType(int.Parse(type));
        }

        /// <summary>
        /// Only codes 2 to 7 have a sprite; 0, 1 and anything above 7 return the empty string.
        /// </summary>
        public static string GetSpriteNameByRangeType(int type)
        {
            string name = string.Empty;
            switch (type)
            {
            case 2:
                name = "ico_type_srt";
                break;

            case 3:
                name = "ico_type_mid";
                break;

            case 4:
                name = "ico_type_lng";
                break;

            case 5:
                name = "ico_type_fgt";
                break;

            case 6:
                name = "ico_type_oth";
                break;

            case 7:
                name = "ico_type_ma";
                break;
            }
            
            return name;
        }

        public static string GetSpriteNameByFieldType(string type)
        {
            return GetSpriteNameByFieldType(int.Parse(type));
        }

        /// <summary>
        /// Code 0 and any code other than 1 or 2 return the empty string.
        /// </summary>
        public static string GetSpriteNameByFieldType(int type)
        {
            string name = string.Empty;
            switch (type)
            {
            case 0:
                break;

            case 1:
                name = "ico_rand_ground";
                break;

            case 2:
                name = "ico_rand_space";
                break;
            }

            return name;
        }

        public static string GetSpriteNameByRarity(string rarity)
        {
            return GetSpriteNameByRarity(int.Parse(rarity));
        }

        /// <summary>
        /// Several codes share one icon, so 3 and 4 both give the R sprite and 5 to 7 the R+
        /// sprite; 11, 12 and any code outside the listed ones return the empty string.
        /// </summary>
        public static string GetSpriteNameByRarity(int rarity)
        {
            string name = string.Empty;
            switch (rarity)
            {
            case 1:
                {   // N
                    name = "ico_rearity_n";
                    break;
                }
            case 2:
                {   // N+
                    name = "ico_rearity_np";
                    break;
                }
            case 3:
            case 4:
                {   // R
                    name = "ico_rearity_r";
                    break;
                }
            case 5:
            case 6:
            case 7:
                {   // R+
                    name = "ico_rearity_rp";
                    break;
                }
            case 8:
            case 9:
                {   // SR
                    name = "ico_rearity_sr";
                    break;
                }
            case 10:
                {   // SR+
                    name = "ico_rearity_srp";
                    break;
                }
            case 13:
                {   // UR
                    name = "ico_rearity_ur";
                    break;
                }
            default:
                {
                    name = string.Empty;
                    break;
                }
            }

            return name;
        }

        public static string GetSpriteNameByMatchLevel(string match)
        {
            return GetSpriteNameByMatchLevel(int.Parse(match));
        }

        public static string GetSpriteNameByMatchLevel(int match)
        {
            // Starts at zero stars so any level other than 1, 2 or 3, including negatives and
            // values above 3, shows the empty-star sprite.
            string name = "ico_fit_star0";
            switch (match)
            {
            case 1:
                name = "ico_fit_star1";
                break;
            case 2:
                name = "ico_fit_star2";
                break;
            case 3:
                name = "ico_fit_star3";
                break;
            }

            return name;
        }

        public static string GetSpriteNameByLimitCountAndTick(string limitOver, string tickIndex)
        {
            return GetSpriteNameByLimitCountAndTick(int.Parse(limitOver), int.Parse(tickIndex));
        }

        public static string GetSpriteNameByLimitCountAndTick(int limitOver, int tickIndex)
        {
            string name = "ico_limit_";
            // A tick is lit when its index is at most limitOver: with limitOver 2, ticks 1 and 2
            // give ico_limit_v1 and ico_limit_v2 and tick 3 gives ico_limit_none; the name is
            // built from the index exactly as given.
            if (tickIndex <= limitOver)
            {
                return name + "v" + tickIndex.ToString();
            }
            else
            {
                return name + "none"; 
            }
        }

        /// <summary>
        /// Always returns four names in which the first limitover_part entries are lit, so 2 gives
        /// v1, v2, none, none, and any value outside 1 to 4 gives four none entries. Each call
        /// allocates a new array, so callers may change it.
        /// </summary>
        public static string[] GetLimitList(int limitover_part)
        {
            string[] tmp;
            switch (limitover_part)
            {
                case 1:
                    tmp = new string[] { "ico_limit_v1", "ico_limit_none", "ico_limit_none", "ico_limit_none"};
                    break;
                case 2:
                    tmp = new string[] { "ico_limit_v1", "ico_limit_v2", "ico_limit_none", "ico_limit_none"};
                    break;
                case 3:
                    tmp = new string[] { "ico_limit_v1", "ico_limit_v2", "ico_limit_v3", "ico_limit_none" };
                    break;
                case 4:
                    tmp = new string[] { "ico_limit_v1", "ico_limit_v2", "ico_limit_v3", "ico_limit_v4" };
                    break;
                default:
                    tmp = new string[] { "ico_limit_none", "ico_limit_none", "ico_limit_none", "ico_limit_none", };
                    break;
            }
            return tmp;
        }
    }
}
