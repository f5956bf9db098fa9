/*
 * One project of the user, keyed by the service's ProjectID.
 */
namespace FinanceManager.WebService
{
    public class ProjectEntity
    {
        public int ProjectID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
