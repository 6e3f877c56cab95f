/*
 * A store task (product loading or buying) handed to its callbacks.
 */
namespace JALNEDOR.Purchase4
{
    public interface IPurchase
    {
    }
}
