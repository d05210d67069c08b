/*
 * Plain record of a material's image_pass, level, max_level, rarity and name; each property reads
 * and writes its own field, with no check that level stays within max_level.
 */
namespace Evmelio.Api.Tutorial
{
    public class Materials
    {
    	private	string	_image_pass;
		private	int	_level;
		private	int	_max_level;
		private	int	_rarity;
		private	string _name;

		public string image_pass{
			get{ return _image_pass;}
			set{_image_pass = value;}
		}
		public int level{
			get{ return _level;}
			set{_level = value;}
		}
		public int max_level{
			get{ return _max_level;}
			set{_max_level = value;}
		}
		public int rarity{
			get{ return _rarity;}
			set{_rarity = value;}
		}
		public string name{
			get{ return _name;}
			set{_name = value;}
		}
	}
}
