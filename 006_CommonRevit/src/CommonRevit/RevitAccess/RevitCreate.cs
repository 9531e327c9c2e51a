/*
 * Declares an empty static class that has no members.
 */
namespace CommonRevit.RevitAccess;

public static class RevitCreate
{
}
