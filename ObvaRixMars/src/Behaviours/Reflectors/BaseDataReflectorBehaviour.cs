/*
 * Base for components that mirror an observable data object: Init applies a property's current
 * value, then applies each later change until the component is destroyed.
 */
namespace ObvaRix.Mars.Behaviours.Reflectors
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    using UniRx;

    using UnityEngine;

    using Util;

    public abstract class BaseDataReflectorBehaviour<TData> : MonoBehaviour
        where TData : INotifyPropertyChanged
    {
        protected abstract TData Data { get; }

        protected void Init<TProperty>(Expression<Func<TData, TProperty>> propertyExpression,
                                       Func<TData, TProperty> propertySelector,
                                       Action<TProperty> action)
        {
            // Calling the action first means it sees the current value at once, not only after the
            // next change.
            action.Invoke(propertySelector.Invoke(Data));
            Data.OnPropertyChanges(propertyExpression, propertySelector)
                .Subscribe(action)
                .AddTo(this);
        }
    }
}
