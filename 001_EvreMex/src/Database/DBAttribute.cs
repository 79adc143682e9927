using EvreMex.Plugin;

namespace EvreMex.Database
{
    /// <summary>
    /// 索引型態
    /// </summary>
    public struct DBAttribute
    {
        /// <summary>
        /// 索引類型
        /// </summary>
        public DBAttrType Attribute;

        /// <summary>
        /// 索引名稱
        /// </summary>
        public string Name;
    }
}
