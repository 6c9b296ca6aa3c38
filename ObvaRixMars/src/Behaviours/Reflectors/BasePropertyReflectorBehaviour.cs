/*
 * Narrows the data reflector to one property type, sending the chosen property's current value and
 * every later change to the abstract UpdatedPropertyValue that subclasses implement.
 */
namespace ObvaRix.Mars.Behaviours.Reflectors
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    public abstract class BasePropertyReflectorBehaviour<TData, TProperty> : BaseDataReflectorBehaviour<TData>
        where TData : INotifyPropertyChanged
    {
        protected abstract void UpdatedPropertyValue(TProperty value);

        protected void Init(Expression<Func<TData, TProperty>> propertyExpression, Func<TData, TProperty> propertySelector)
        {
            Init(propertyExpression, propertySelector, UpdatedPropertyValue);
        }
    }
}
