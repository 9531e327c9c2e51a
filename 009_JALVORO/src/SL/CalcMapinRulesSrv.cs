/*
 * Keeps one set of mapping rules in a static field shared by every instance, and loads or saves it
 * as the JSON file app_mapping.json beside the executing assembly through the host's JSON service.
 * Rules are matched by category, family and type names. Adding a rule that already exists merges
 * only its first catalog element into the stored rule. Lookups return a new empty rule instead of
 * null when nothing matches.
 */
namespace JALVORO.SL;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TCADCATCOM;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.SL;

public class CalcMapinRulesSrv : ICalcMapinRulesSrv
{
    /// <summary>
    /// Static, so all instances see and change the same rules; it stays the empty default until
    /// LoadMapingFile replaces it.
    /// </summary>
    private static MappingRules _mappingRules = new();
    private const string _fileName = "app_mapping.json";

    #region Public Members

    /// <summary>
    /// Loads Mapping file
    /// </summary>
    public void LoadMapingFile()
    {
        // Replaces the whole rule set, so rules added since the last save are dropped.
        _mappingRules = HostApp.IHstApp
            .GetService<IJsonSrv>()
            .Read<MappingRules>(GetFullFileName());
    }
    public void SaveMappingRules()
    {
        HostApp.IHstApp
            .GetService<IJsonSrv>()
            .Write(_mappingRules, GetFullFileName());
    }
    #endregion

    #region Private Members
    /// <summary>
    /// Gets the full file name of the mapping file
    /// </summary>
    /// <returns>The full file name of the mapping file</returns>
    private string GetFullFileName()
    {
        return Path.Combine(AssemblyDirectory, _fileName);
    }

    /// <summary>
    /// Insures that the directory exists
    /// </summary>
    /// <param name="dirPath">The directory's path</param>
    /// <exception cref="Exception">Thrown when directory cannot be created</exception>
    private static void InsureDirExists(string dirPath)
    {
        DirectoryInfo di = new(dirPath);
        try
        {
            if (!di.Exists) di.Create();
        }
        catch (Exception ex)
        {
            // The new exception carries only the original message text, not the inner exception.
            throw new Exception($"{ConstSrv.MsgErrorFileCreateDirectory}\n{ex.Message}");
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the directory full path of the executing assembly
    /// </summary>
    private static string AssemblyDirectory
    {
        get
        {
            // CodeBase is a file URI, so the path is unescaped (for example %20 becomes a space)
            // before the directory is taken.
            UriBuilder uri = new(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }
    }
    #endregion
    public MappingRules GetMapingFile() => _mappingRules;

    public void AddNewRule(RuleElement ruleElement)
    {
        // All three names must match by exact, case-sensitive string equality.
        var exsitRuleElement = _mappingRules.RuleElements.Find(x => x.CategoryName.Equals(ruleElement.CategoryName) && x.FamilyName.Equals(ruleElement.FamilyName) && x.TypeName.Equals(ruleElement.TypeName));
        if (exsitRuleElement==null)
        {
            _mappingRules.RuleElements.Add(ruleElement);
        }
        else
        {
            // The incoming rule must hold at least one catalog element, because First throws on an
            // empty list. A pair already present by catalog UID and element ID is skipped, so
            // repeating the same add changes nothing.
            var exsitCatalogElement = exsitRuleElement.CatalogElements.Find(x=>x.CatalogUid.Equals(ruleElement.CatalogElements.First().CatalogUid) && x.CatalogElementId.Equals(ruleElement.CatalogElements.First().CatalogElementId));
            if (exsitCatalogElement == null)
            {
                exsitRuleElement.CatalogElements.Add(ruleElement.CatalogElements.First());
            }
        }
    }

    public RuleElement FindRuleElement(string categoryName, string familyName, string typeName)
    {
        var ruleElement = _mappingRules.RuleElements.Find(x => x.CategoryName.Equals(categoryName) && x.FamilyName.Equals(familyName) && x.TypeName.Equals(typeName));
        
        // The empty rule returned here is not added to the stored rules.
        if (ruleElement == null)
            return new RuleElement();
        else
            return ruleElement;
    }

    public RuleElement FindRuleElementByTypeUID(string rvtTypeUID)
    {
        // When several rules share the type UID, the first in list order wins.
        var ruleElement = _mappingRules.RuleElements.Find(x => x.RvtTypeUID.Equals(rvtTypeUID));

        if (ruleElement == null)
            return new RuleElement();
        else
            return ruleElement;
    }
}
