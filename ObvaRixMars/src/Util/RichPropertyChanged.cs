using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using UniRx;

namespace ObvaRix.Mars.Util
{
    public static class RichPropertyChanged
    {
        /// <summary>
        /// The event handler made for each subscriber's handler, so that it can be taken off again.
        /// </summary>
        private static readonly ConditionalWeakTable<Action<PropertyChangedEventArgs>, PropertyChangedEventHandler> Handlers =
            new ConditionalWeakTable<Action<PropertyChangedEventArgs>, PropertyChangedEventHandler>();

        /// <summary>
        /// Emits the selected value each time the data raises PropertyChanged for the property that
        /// the expression names (x => x.Boxes names Boxes).
        /// </summary>
        public static IObservable<TProperty> OnPropertyChanges<TData, TProperty>(this TData data,
            Expression<Func<TData, TProperty>> propertyExpression, Func<TData, TProperty> propertySelector)
            where TData : INotifyPropertyChanged
        {
            var propertyName = ((MemberExpression) propertyExpression.Body).Member.Name;
            return Observable.FromEvent<PropertyChangedEventArgs>(
                    handler => data.PropertyChanged += Handlers.GetValue(handler, ToEventHandler),
                    handler => data.PropertyChanged -= Handlers.GetValue(handler, ToEventHandler))
                .Where(args => args.PropertyName == propertyName)
                .Select(args => propertySelector(data));
        }

        private static PropertyChangedEventHandler ToEventHandler(Action<PropertyChangedEventArgs> handler)
        {
            return (sender, args) => handler(args);
        }
    }
}
