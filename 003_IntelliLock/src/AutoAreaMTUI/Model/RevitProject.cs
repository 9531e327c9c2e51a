/*
 * Defines a TreeEntity subtype that adds no members of its own, with nullable reference checks
 * enabled.
 */
#nullable enable
namespace AutoAreaMTUI.Model;

public class RevitProject : TreeEntity
{
}
