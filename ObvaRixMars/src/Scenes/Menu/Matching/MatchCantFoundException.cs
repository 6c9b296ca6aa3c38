/*
 * Declares an exception type that adds no members to Exception.
 */
using System;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    public class MatchCantFoundException : Exception
    {
    }
}
