/*
 * Response holding two Materials records as public fields, limit_break_materials and
 * mixed_materials, each null until set.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
	public class GetMaterials : ResponseBase
	{
		public Materials limit_break_materials;
		public Materials mixed_materials;
	}
}
