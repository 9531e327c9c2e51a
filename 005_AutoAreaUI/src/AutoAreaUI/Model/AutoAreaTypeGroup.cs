/*
 * Holds the settings of one area-type group as plain fields behind properties. Unlike the per-type
 * model class, it does not derive from the notifier, so setters raise no change notifications and
 * bound views won't refresh on edits.
 */
using System.ComponentModel;
using Licensing;

namespace AutoAreaUI.Model
{
    /// <summary>
    /// Класс данных группы типового помещения
    /// </summary>
    [LicenseProvider(typeof(EmbeddedLicenseProvider))]
    public class AutoAreaTypeGroup
    {
        /// <summary>
        /// Runs once before the type is first used; if license validation throws, the type
        /// initializer fails and the class cannot be used for the rest of the process.
        /// </summary>
        static AutoAreaTypeGroup()
        {
            LicenseManager.Validate(typeof(AutoAreaTypeGroup));
        }

        private int _sortingIndex;
        public int SortingIndex
        {
            get { return _sortingIndex; }
            set { _sortingIndex = value; }
        }

        private string _groupName;
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        private string _groupDescription;
        public string GroupDescription
        {
            get { return _groupDescription; }
            set { _groupDescription = value; }
        }

        private bool _isVisible;
        /// <summary>
        /// Признак видимости
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            { 
                _isVisible = value;
            }
        }
    }
}
