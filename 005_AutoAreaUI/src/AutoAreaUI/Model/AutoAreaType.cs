using AutoAreaUI.Common;
using System.ComponentModel;
using Licensing;

namespace AutoAreaUI.Model
{
    /// <summary>
    /// Класс данных типового помещения
    /// </summary>
    [LicenseProvider(typeof(EmbeddedLicenseProvider))]
    public class AutoAreaType : Notifier
    {
        /// <summary>
        /// Runs once, before the first use of the type. A failed license check throws, and the type
        /// then stays unusable for the rest of the app domain.
        /// </summary>
        static AutoAreaType()
        {
            LicenseManager.Validate(typeof(AutoAreaType));
        }

        /// <summary>
        /// An area type of the settings: its code and description, whether the description may not be edited, whether
        /// it is listed, and its group. Its table column updates automatically until the user says otherwise.
        /// </summary>
        public AutoAreaType(int code, string codeDescription, bool isReadOnly, bool isVisible, AreaTypeGroup group)
        {
            _code = code;
            _codeDescription = codeDescription;
            _isReadOnly = isReadOnly;
            _isVisible = isVisible;
            _isAutoUpdate = true;
            _group = group;
            SetGroupName(group);
        }

        public AutoAreaType(int code, string codeDescription, bool isReadOnly, AreaTypeGroup group)
            : this(code, codeDescription, isReadOnly, true, group)
        {
        }

        private int _code;
        /// <summary>
        /// Код типового помещения
        /// </summary>
        public int Code
        { 
            get { return _code; }
            set 
            { 
                _code = value;
                OnPropertyChanged(nameof(Code));
                // Any edit to Code marks the item as needing saving. The flag raises its own
                // change notice, so the screen sees both changes.
                IsHasBeenChanged = true;
            }
        }

        private string _codeDescription;
        /// <summary>
        /// Описание типового помещения
        /// </summary>
        public string CodeDescription
        {
            get { return _codeDescription; }
            set 
            { 
                _codeDescription = value;
                OnPropertyChanged(nameof(CodeDescription));
                // Follows the same rule as Code, so a description edit also flags the item for
                // saving.
                IsHasBeenChanged = true;
            }
        }

        private bool _isHasBeenChanged;
        /// <summary>
        /// Признак изменения данных, для сохранения данных
        /// </summary>
        public bool IsHasBeenChanged
        {
            get { return _isHasBeenChanged; }
            set 
            { 
                // Nothing in this class clears the flag. It stays true until a caller sets it to
                // false.
                _isHasBeenChanged = value;
                OnPropertyChanged(nameof(IsHasBeenChanged));
            }
        }

        private bool _isReadOnly;
        /// <summary>
        /// Признак запрета редактирования
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set 
            { 
                _isReadOnly = value;
                // This flag, like IsAutoUpdate, IsNotManualUpdate and IsVisible, notifies the
                // screen but does not set IsHasBeenChanged, so changing it alone is not recorded
                // for saving.
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        private bool _isAutoUpdate;
        /// <summary>
        /// Флаг автообновляемых помещений
        /// </summary>
        public bool IsAutoUpdate
        {
            get { return _isAutoUpdate; }
            set 
            { 
                _isAutoUpdate = value;
                OnPropertyChanged(nameof(IsAutoUpdate));
            }
        }

        private bool _isNotManualUpdate;
        /// <summary>
        /// Флаг автообновляемых помещений
        /// </summary>
        public bool IsNotManualUpdate
        {
            get { return _isNotManualUpdate; }
            set 
            { 
                _isNotManualUpdate = value;
                OnPropertyChanged(nameof(IsNotManualUpdate));
            }
        }

        private bool _isVisible;
        /// <summary>
        /// Признак видимости пространства
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            { 
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        private string _groupName;
        /// <summary>
        /// Наименование группы, которая будет выводиться в соответствующей колонке таблицы
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; OnPropertyChanged(nameof(GroupName)); }
        }

        private AreaTypeGroup _group;
        /// <summary>
        /// Группа помещений
        /// </summary>
        public AreaTypeGroup Group
        {
            get { return _group; }
            // Group and GroupIndex raise no change notice, so the screen does not refresh when
            // they are set.
            set { _group = value; SetGroupName(value); }
        }

        private int _groupIndex;
        /// <summary>
        /// Индекс группы
        /// </summary>
        public int GroupIndex
        {
            get { return _groupIndex; }
            set { _groupIndex = value; }
        }

        /// <summary>
        /// The key the lists group and sort the types by: the group's place in the order, then its name.
        /// </summary>
        public string GroupKey => GroupIndex + ". " + GroupName;

        public string CodeGroupName => GroupKey;

        /// <summary>
        /// What the lists show of a type.
        /// </summary>
        public string Name => CodeDescription;

        /// <summary>
        /// Установить названия группы
        /// </summary>
        /// <param name="group"></param>
        private void SetGroupName(AreaTypeGroup group)
        {
            // Writes the fields directly, so no PropertyChanged fires and IsHasBeenChanged is left
            // unchanged. An unlisted group keeps the previous name and index.
            switch (group)
            {
                case AreaTypeGroup.Frame:
                    _groupName = "Не требующие чистовой отделки";
                    // The indexes give the order Frame 0, ServiceRegular 1, MainRegular 2,
                    // ServiceExtended 3, MainExtended 4.
                    _groupIndex = 0;
                    break;
                case AreaTypeGroup.MainRegular:
                    _groupName = "Обычные основные";
                    _groupIndex = 2;
                    break;
                case AreaTypeGroup.MainExtended:
                    _groupName = "Повышенной комфортности основные";
                    _groupIndex = 4;
                    break;
                case AreaTypeGroup.ServiceRegular:
                    _groupName = "Неосновные";
                    _groupIndex = 1;
                    break;
                case AreaTypeGroup.ServiceExtended:
                    _groupName = "Повышенной комфортности неосновные";
                    _groupIndex = 3;
                    break;
            }
        }

        // <summary>
        // Перегрузка метода сравнения
        // </summary>
        // <param name="obj"></param>
        // <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality depends only on Code, so items with the same Code but different
            // descriptions are equal. Null or any other type gives false.
            return (obj is AutoAreaType p) && p.Code == this.Code;
        }

        // <summary>
        // Перегрузка метода получения кода для сравнения
        // </summary>
        // <returns></returns>
        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }
    }
}
