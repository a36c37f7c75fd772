/*
 * One balance row with string date, account and cost-center fields and four decimal amounts;
 * nothing here checks balance against initialBalance, debits and credits.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class MACC_MACP
    {
        public string date { get; set; }
        public string account { get; set; }
        public string costCenter { get; set; }
        public string description { get; set; }
        public decimal initialBalance { get; set; }
        public decimal debits { get; set; }
        public decimal credits { get; set; }
        public decimal balance { get; set; }
        public string accountType { get; set; }
        public string nature { get; set; }
    }
}
