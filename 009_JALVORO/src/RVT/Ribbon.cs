/*
 * Sets up Revit ribbon UI for the add-in: it adds a tab only when no ribbon tab already has that
 * id, finds or creates a named panel on it, and adds push buttons that run command types from the
 * executing assembly. The UIControlledApplication given to the constructor is the only state the
 * methods share.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;

namespace JALVORO.RVT;

public class Ribbon
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public Ribbon(Autodesk.Revit.UI.UIControlledApplication ctrlApp)
    {
        _ctrlApp = ctrlApp;
    }

    /// <summary>
    /// 初始化Ribbon Tab
    /// </summary>
    public void InitRibbon(string ribbonName)
    {
        if (!IsRibbonExist(ribbonName))
        {
            _ctrlApp.CreateRibbonTab(ribbonName);
        }
    }

    /// <summary>
    /// 初始化Ribbon Panel
    /// </summary>
    public Autodesk.Revit.UI.RibbonPanel InitRibbonPanel(string ribbonName, string ribbonPanelName)
    {
        // Panel names match without regard to case, and the search covers only the panels
        // on ribbonName, so a same-named panel on another tab is not reused.
        var panels = _ctrlApp.GetRibbonPanels(ribbonName).Where(x => string.Compare(x.Name, ribbonPanelName, true) == 0);

        Autodesk.Revit.UI.RibbonPanel ribbonPanel;
        // Count and First each run the query on the tab's current panels.
        if (panels.Count() == 0)
        {
            ribbonPanel = _ctrlApp.CreateRibbonPanel(ribbonName, ribbonPanelName);
            return ribbonPanel;
        }

        ribbonPanel = panels.First();
        return ribbonPanel;
    }

    /// <summary>
    /// 添加一个顶级菜单按钮
    /// </summary>
    public void AddTopCmdPushButton(Autodesk.Revit.UI.RibbonPanel ribbonPanel, string name, string title, Type rvtTopCmdType, BitmapImage img, double iconWidth, double iconHeight, string toolTip = "", string helpUrl = "")
    {
        if (img == null)
        {
            throw new Exception("Rvt.Ribbon.AddTopCmdPushButton该图片为空:[" + title);
        }

        // The command is found by full type name in this assembly's file, so rvtTopCmdType must be
        // defined in the same assembly as this class.
        var item = new Autodesk.Revit.UI.PushButtonData(name, title, System.Reflection.Assembly.GetExecutingAssembly().Location, rvtTopCmdType.FullName);
        // The large icon uses the given size and the small icon half of it, so 32 by 32 gives a 16
        // by 16 small image.
        item.LargeImage = TCADCATCOM.Utils.BitmapHelper.ResizeBitmapSource(img, iconWidth, iconHeight);
        item.Image = TCADCATCOM.Utils.BitmapHelper.ResizeBitmapSource(img, iconWidth / 2, (iconHeight / 2));

        Autodesk.Revit.UI.PushButton pushButton = ribbonPanel.AddItem(item) as Autodesk.Revit.UI.PushButton;
        // The command type also acts as its own availability class.
        pushButton.AvailabilityClassName = rvtTopCmdType.FullName;
        pushButton.ToolTip = toolTip;
        
        // Contextual help is set even when helpUrl is left empty.
        var help = new Autodesk.Revit.UI.ContextualHelp(Autodesk.Revit.UI.ContextualHelpType.Url, helpUrl);
        pushButton.SetContextualHelp(help);
    }

    /// <summary>
    /// 判断是否有相应的Ribbon
    /// </summary>
    public bool IsRibbonExist(string ribbonName)
    {
        bool bRet = false;
        foreach (Autodesk.Windows.RibbonTab tab in Autodesk.Windows.ComponentManager.Ribbon.Tabs)
        {
            // Tab ids are compared case-sensitively, unlike panel names, which match without
            // regard to case.
            if (tab.Id == ribbonName)
            {
                bRet = true;
                break;
            }
        }
        return bRet;
    }

    private readonly Autodesk.Revit.UI.UIControlledApplication _ctrlApp;
}
