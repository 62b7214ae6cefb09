/*
 * Extends Telerik's ViewModelBase so that several property-change notifications can be raised in
 * one call.
 */
namespace Jalvotia.Models
{
    using Telerik.Windows.Controls;

    public class VmBase : ViewModelBase
    {
        public void OnChanged(params string[] propertyNames)
        {
            if (propertyNames.Length > 0)
            {
                // Names are notified in the order given, and a call with no names raises nothing.
                foreach (var p in propertyNames) OnPropertyChanged(p);
            }
        }
    }
}
