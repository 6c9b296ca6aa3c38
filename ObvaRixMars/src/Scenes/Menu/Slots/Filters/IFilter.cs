/*
 * A filter offers Filtering over a sequence of T and a FilterUpdated event.
 */
using System;
using System.Collections.Generic;

namespace ObvaRix.Mars.Scenes.Menu.Slots.Filters
{
    public interface IFilter<T>
    {
        event Action FilterUpdated;

        IEnumerable<T> Filtering(IEnumerable<T> collection);
    }
}
