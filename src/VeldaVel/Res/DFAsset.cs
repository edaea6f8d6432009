/*
 * Plain holders for dependency data: a list of strings, or a name with path-and-name entries.
 */
using System.Collections.Generic;

namespace VeldaVel.Res
{
	// 资源依赖描述
	public class DFAsset
	{
		public List<string> deps;
	}

	public class DFAssetEx
	{
		public string name;
		public List<Depend> dependencise;
	}

	public class Depend
	{
		public string path;
		public string name;
	}
}
