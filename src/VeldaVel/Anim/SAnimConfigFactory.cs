/*
 * Loads SAnimConfig XML files on demand and caches them by name. A name maps to rootDir/name.xml,
 * which ResourcesMgr.GetFullNameInExternPath turns into a full path; if that file is missing, the
 * result is null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;


using VeldaVel.Struct;
using VeldaVel.Res;

namespace VeldaVel.Anim
{
    public class SAnimConfigFactory : Singleton<SAnimConfigFactory>
    {
        public string rootDir = "Data/AnimCfg";

        Dictionary<string, SAnimConfig> _dictCfgs = new Dictionary<string, SAnimConfig>();

        public SAnimConfig GetSAnim(string name)
        {
            SAnimConfig cfg;
            if (_dictCfgs.TryGetValue( name, out cfg))
            {
                return cfg;
            }
            // A null result is cached too, so a missing file is not checked again.
            _dictCfgs[name] = Load(name);
            return _dictCfgs[name];
        }

        public string MakePathFromName(string name)
        {
            StringBuilder sbPath = new StringBuilder(200);
            // For example, the name walk gives Data/AnimCfg/walk.xml.
            sbPath.AppendFormat("{0}/{1}.xml", rootDir, name);
            return sbPath.ToString();
        }

        public string GetFullPathByName(string name)
        {
            return ResourcesMgr.GetFullNameInExternPath(MakePathFromName(name));
        }

        SAnimConfig Load(string name)
        {
            string fullName = GetFullPathByName(name);
            if (!File.Exists(fullName))
            {
                return null;
            }
            SAnimConfig anim = new SAnimConfig();
            anim.LoadFromXml(fullName);
            return anim;
        }
    }
}
