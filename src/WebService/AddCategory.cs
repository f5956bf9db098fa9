namespace FinanceManager.WebService
{
    /// <summary>
    /// An expense or income category of a project; IconID names the icon c{IconID}.png.
    /// </summary>
    public class AddCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int IconID { get; set; }
    }
}
