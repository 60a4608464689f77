// One product of the shop as the manager lists it (IAPManagerBase._IAPItems), keyed by ProductId.
namespace IAP
{
    public class UIIAPItemElement
    {
        public string ProductId;
        public string Title;
        public string Description;
        public string CurrencySymbol;
        public decimal Price;
        public int IAPItemID;
        public int DisplayNo;
        public int Quantity;
        public bool Enable;
    }
}
