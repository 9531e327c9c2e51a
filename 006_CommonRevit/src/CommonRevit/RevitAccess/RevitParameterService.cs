/*
 * Resets a Revit parameter's value through a single shared instance. Callers get the object from
 * Instance, which creates it lazily under a lock. They then call ClearParameterData, which picks
 * an empty value from the parameter's data type and writes it inside its own committed
 * transaction.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace CommonRevit.RevitAccess;

public class RevitParameterService : IRevitParameterService
{
    /// <summary>
    /// Lock object that guards creation of the single instance.
    /// </summary>
    private static object syncRoot = new object();

    private static volatile IRevitParameterService _instance;

    public static IRevitParameterService Instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            object obj = syncRoot;
            bool lockTaken = false;
            try
            {
                // Every read takes the lock, so two threads calling at the same time cannot both
                // see null and each create an instance.
                Monitor.Enter(obj, ref lockTaken);
                if (_instance == null)
                {
                    _instance = new RevitParameterService();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to get an object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private RevitParameterService()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearParameterData(UIDocument uidoc, Parameter param)
    {
        Document document = uidoc.Document;
        ForgeTypeId dataType = param.Definition.GetDataType();
        // Text and URL parameters are cleared to an empty string.
        if (dataType == SpecTypeId.String.Text || dataType == SpecTypeId.String.Url)
        {
            using (Transaction transaction = new Transaction(document))
            {
                // The transaction name puts the parameter name between two localized fragments.
                // Start must come before Set because Revit rejects document changes outside an
                // open transaction.
                transaction.Start(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(494) + param.Definition.Name + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(510));
                param.Set(string.Empty);
                transaction.Commit();
            }
        }
        else if (dataType == SpecTypeId.Length || dataType == SpecTypeId.Area || dataType == SpecTypeId.Volume || dataType == SpecTypeId.Weight)
        {
            // Length, area, volume and weight values are doubles, so they are reset to 0.0.
            using (Transaction transaction = new Transaction(document))
            {
                transaction.Start(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(494) + param.Definition.Name + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(510));
                param.Set(0.0);
                transaction.Commit();
            }
        }
        else if (dataType == SpecTypeId.Boolean.YesNo)
        {
            using (Transaction transaction = new Transaction(document))
            {
                transaction.Start(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(494) + param.Definition.Name + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(510));
                // Yes/No parameters hold an integer, and 0 means No.
                param.Set(0);
                transaction.Commit();
            }
        }
    }
}
