/*
 * Response for the chronicle index screen carrying the user, campaign status, next action, start
 * and end dates, and an image directory. The dates and directory are held as strings that default
 * to String.Empty, so no date parsing happens here. The two ints default to zero and the user to
 * null.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {

public class Index : ResponseBase
{
	
	private GameUser _user;
	private int _campaignStatus;
	private int _nextAction;
	private String _startDate = String.Empty;
	private String _endDate = String.Empty;
	private String _imgDir = String.Empty;
	
	public Index ()
	{
	}
	
	public GameUser user {
		get {
			return this._user;
		}
		set {
			this._user = value;
		}
	}

	public int campaign_status {
		get {
			return this._campaignStatus;
		}
		set {
			this._campaignStatus = value;
		}
	}

	public String start_date {
		get {
			return this._startDate;
		}
		set {
			this._startDate = value;
		}
	}

	public String end_date {
		get {
			return this._endDate;
		}
		set {
			this._endDate = value;
		}
	}

	public int next_action {
		get {
			return this._nextAction;
		}
		set {
			this._nextAction = value;
		}
	}

	public String img_dir {
		get {
			return this._imgDir;
		}
		set {
			this._imgDir = value;
		}
	}
}

}
