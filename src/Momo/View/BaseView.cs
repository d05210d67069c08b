/*
 * Abstract base for view components that adds no members to BaseMonobehaviour.
 */
using UnityEngine;

namespace Momo.View
{
	public abstract class BaseView : Momo.Common.BaseMonobehaviour
	{
	}
}
