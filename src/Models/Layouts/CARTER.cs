namespace WorkerServiceZalleTia.Models.Layouts
{
    /// <summary>
    /// Receivables aging layout. The amounts are decimals and default to 0 when absent. The balance
    /// is split into current, 30, 60, 90, 120 and over-120 day buckets.
    /// </summary>
    public class CARTER
    {
        public string? clientNumber { get; set; } // Número de cliente
        public string? clientName { get; set; } // Nombre del cliente
        public string? walletType { get; set; } // Tipo cartera
        public string? invoice { get; set; } // Factura
        public string? dateInvoice { get; set; } // Fecha factura
        public string? dueDate { get; set; } // Fecha vencimiento
        public decimal balance { get; set; } // Saldo
        public decimal currentBalance { get; set; } // Saldo al día
        public decimal balance30 { get; set; } // Saldo 30 días
        public decimal balance60 { get; set; } // Saldo 60 días
        public decimal balance90 { get; set; } // Saldo 90 días
        public decimal balance120 { get; set; } // Saldo 120 días
        public decimal balanceMore120 { get; set; } // Saldo más de 120 días
        public string? clientType { get; set; } // Tipo de cliente
    }
}
