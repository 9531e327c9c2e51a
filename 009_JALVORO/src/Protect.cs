/*
 * Reports whether Protection.GetLicense finds a valid license.
 */
namespace JALVORO
{
  internal class Protect
  {
    internal static bool IsCanExecute()
    {
      if (Protection.GetLicense())
        return true;
      return false;
    }
  }
}
