/*
 * Carries an environment string and two int arrays, meta and mspilot, all null until assigned,
 * with no length or content rules applied.
 */
namespace Evmelio.Api.Common
{
	 public class TaskLoad
	{
		public TaskLoad()
		{
		}

		 private string _environment;

		 private int[] _meta;

		 private int[] _mspilot;

		 public string environment
		{
			get {return this._environment;}
			set {this._environment = value;}
		}

		 public int[] meta
		{
			get {return this._meta;}
			set {this._meta = value;}
		}

		 public int[] mspilot
		{
			get {return this._mspilot;}
			set {this._mspilot = value;}
		}
	}

}
