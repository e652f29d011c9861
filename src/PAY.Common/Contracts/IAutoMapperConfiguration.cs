/*
 * Declares one Configure call that takes no input and returns nothing.
 */
namespace PAY.Common.Contracts
{
    public interface IAutoMapperConfiguration
    {
        void Configure();
    }
}
