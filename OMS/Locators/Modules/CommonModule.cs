/*
 * Declares an IIocModule whose body adds no registrations of its own.
 */
using MireDex.Common.IoC;

namespace OMS.Locators.Modules
{
    public class CommonModule : IIocModule
    {
    }
}
