/*
 * Declares an interface with no members to implement.
 */
namespace JallaTra.Core.Models
{
    public interface ISalary
    {
    }
}
