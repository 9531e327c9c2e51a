/*
 * Holds the description of one family parameter as fixed values: its name, its Revit built-in
 * parameter group, its parameter type, whether it is an instance parameter rather than a type
 * parameter, and its load order.
 */
using Autodesk.Revit.DB;
using CommonRevit.RevitAccess;
using System;

namespace AutoAreaCommands.Helpers
{
    /// <summary>
    /// The properties have getters only, so outside code can read these values but never change
    /// them.
    /// </summary>
    class FamilyParam
    {
        private string m_name;//参数名称
        private BuiltInParameterGroup m_group;//参数分组
        private RVT_PARAMETER_TYPE m_type;//参数类型
        private bool m_isInstance;//是否为实例参数
        private int m_line;//加载顺序
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }
        /// <summary>
        /// 参数分组
        /// </summary>
        public Autodesk.Revit.DB.BuiltInParameterGroup Group
        {
            get { return m_group; }
        }
        /// <summary>
        /// 参数类型
        /// </summary>
        public RVT_PARAMETER_TYPE Type
        {
            get { return m_type; }
        }
        /// <summary>
        /// 判断参数类型是否为实例参数
        /// </summary>
        public bool IsInstance
        {
            get { return m_isInstance; }
        }
        /// <summary>
        /// 加载顺序
        /// </summary>
        public int Line
        {
            get { return m_line; }
        }
        private FamilyParam() { }
    }
}
