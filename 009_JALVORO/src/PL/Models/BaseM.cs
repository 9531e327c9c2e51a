using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.IconPacks;

namespace JALVORO.PL.Models
{
    /// <summary>
    /// A model that tells bindings when its properties change.
    /// </summary>
    public class BaseM : ObservableObject
    {
    }

    /// <summary>
    /// What a catalog tree item holds: a folder or a file (a catalog element or a note).
    /// </summary>
    public interface IDataItemM : ICloneable
    {
        bool IsNote { get; set; }
    }

    public interface ITreeItemM
    {
    }

    public interface ISelectedTreeViewItemM
    {
    }

    /// <summary>
    /// An entry of a context menu: a command with its text and icon, or a separator.
    /// </summary>
    public class MenuItemM : BaseM
    {
        public MenuItemM(ICommand command, string header, PackIconMaterialKind iconKind)
        {
            Command = command;
            Header = header;
            IconKind = iconKind;
            IconKind_str = iconKind.ToString();
        }

        public MenuItemM(bool isSeparator)
        {
            IsSeparator = isSeparator;
        }

        public ICommand Command { get; }

        public string Header { get; } = string.Empty;

        public PackIconMaterialKind IconKind { get; }

        public bool IsSeparator { get; }

        public string IconKind_str { get; set; } = string.Empty;
    }
}
