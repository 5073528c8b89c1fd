namespace Mellelix.DataAccess
{
    /// <summary>
    /// DAO for Resource Management.
    /// </summary>
    public class DAResourceManager : DABase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connectionString">Connection string to use.</param>
        public DAResourceManager(string connectionString) : base(connectionString)
        {
        }
    }
}
