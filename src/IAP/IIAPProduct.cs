// A product the store has validated (IIAP.GetValidatedProduct); nothing reads its details here.
namespace IAP
{
    public interface IIAPProduct
    {
    }
}
