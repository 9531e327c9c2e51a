// Stand-in for MahApps.Metro.IconPacks: the Material icon kinds that JALVORO names.
namespace MahApps.Metro.IconPacks
{
    public enum PackIconMaterialKind
    {
        None,
        AbjadHebrew,
        RulerSquare,
        TableSearch
    }
}
