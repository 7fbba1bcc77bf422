using System;
using System.Collections.Generic;
using TelraTia.BelnoTra.Utilities;

namespace TelraTia.BelnoTra.Styles
{
	/// <summary>
	/// The style mask a button uses on a given platform, in place of its default mask.
	/// </summary>
	[Serializable]
	public class PlatformStyleMaskDictionary : Dictionary<eTargetPlatform, BUIStyleResource.eStyleMask>
	{
	}
}
