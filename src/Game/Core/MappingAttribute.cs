/*
 * Attribute carrying a Path, a parent AbsolutePath and a CanEmpty flag. The shorter constructors
 * chain to the two-argument one, filling any missing path with an empty string.
 */
#region

using System;

#endregion

namespace Assets.Game.Core
{
    public class MappingAttribute : Attribute
    {
        public string AbsolutePath;
        public string Path;

        public bool CanEmpty;

        public MappingAttribute() : this(string.Empty)
        {
        }

        public MappingAttribute(string path)
            : this(path, string.Empty)
        {
        }

        public MappingAttribute(string path, string parentPath)
        {
            this.Path = path;
            this.AbsolutePath = parentPath;
        }
    }
}
