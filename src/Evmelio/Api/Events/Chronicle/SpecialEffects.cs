/*
 * One special effect of a rental unit: a type string, a target string and a float ratio, each
 * stored unchanged with no range check.
 */
namespace Evmelio.Api.Events.Chronicle {
public class SpecialEffects
{
private string _type;
private string _target;
private float _ratio;

public SpecialEffects()
{
}

public string type {
	get {
		return this._type;
	}
	set {
		this._type = value;
	}
}

public string target {
	get {
		return this._target;
	}
	set {
		this._target = value;
	}
}

public float ratio {
	get {
		return this._ratio;
	}
	set {
		this._ratio = value;
	}
}
}
}
