/*
 * Describes one account constraint entry: an id, a text id, a type code and its text, each stored
 * without checks.
 */
namespace Evmelio.Api.account_constraint
{
	 public class Constraint
	{
		public Constraint()
		{
		}

		 private int _id;

		 private int _text_id;

		 private int _type;

		 private string _text;

		 public int id
		{
			get {return this._id;}
			set {this._id = value;}
		}

		 public int text_id
		{
			get {return this._text_id;}
			set {this._text_id = value;}
		}

		 public int type
		{
			get {return this._type;}
			set {this._type = value;}
		}

		 public string text
		{
			get {return this._text;}
			set {this._text = value;}
		}
	}

}
