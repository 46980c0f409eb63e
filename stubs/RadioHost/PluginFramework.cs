// Stand-in for the radio player's plugin SDK (Garbetix.Common.PluginFramework): the real player
// can't be had, so this holds only the members its plugins use.
using System;

namespace Garbetix.Common.PluginFramework
{
    /// <summary>
    /// The player as a plugin sees it: it runs the player's numbered commands (360 likes the song).
    /// </summary>
    public interface IApplication
    {
        void Execute(int command);
    }

    public interface IPlugin
    {
        IApplication Application { get; set; }
    }

    /// <summary>
    /// A plugin's settings. Config shows its dialog; Update applies a confirmed value; Reset
    /// restores the default.
    /// </summary>
    public interface IConfig
    {
        bool Config(ref IPlugin plugin, out object config);
        object ConfigSetting { get; set; }
        void Update(ref IPlugin plugin, ref object config);
        void Reset(ref IPlugin plugin);
    }

    public enum PluginCategory
    {
        Handler,
        Search,
        Filter
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
        readonly Type _configType;

        public ConfigAttribute(Type configType)
        {
            _configType = configType;
        }

        public Type ConfigType
        {
            get { return _configType; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PluginCategoryAttribute : Attribute
    {
        readonly PluginCategory _category;

        public PluginCategoryAttribute(PluginCategory category)
        {
            _category = category;
        }

        public PluginCategory Category
        {
            get { return _category; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AuthorAttribute : Attribute
    {
        readonly string _name;
        readonly string _url;

        public AuthorAttribute(string name)
            : this(name, null)
        {
        }

        public AuthorAttribute(string name, string url)
        {
            _name = name;
            _url = url;
        }

        public override string ToString()
        {
            return _url == null ? _name : string.Format("{0} ({1})", _name, _url);
        }
    }

    /// <summary>
    /// A plain version, or a version whose details come from an AbstractVersion subclass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class VersionAttribute : Attribute
    {
        readonly Type _versionType;
        readonly string _version;

        public VersionAttribute(string version)
            : this(null, version)
        {
        }

        public VersionAttribute(Type versionType, string version)
        {
            _versionType = versionType;
            _version = version;
        }

        public override string ToString()
        {
            if (_versionType == null)
            {
                return _version;
            }
            return Activator.CreateInstance(_versionType, _version).ToString();
        }
    }

    /// <summary>
    /// A plugin's version with the key and download address its subclass supplies.
    /// </summary>
    public abstract class AbstractVersion
    {
        readonly string _versionMark;

        protected AbstractVersion(string versionMark)
        {
            _versionMark = versionMark;
        }

        protected abstract string key { get; }
        protected abstract string downloadUrl { get; }

        public override string ToString()
        {
            return string.Format("{0} [{1}, {2}]", _versionMark, key, downloadUrl);
        }
    }
}
