#nullable enable
namespace AutoAreaMTUI.Model;

/// <summary>
/// Base of the entities of the AutoArea model tree (RevitProject).
/// </summary>
public class TreeEntity
{
}
