/*
 * Declares a generic class in EPG.Data that has no members.
 */
using System.Collections;

namespace EPG.Data
{
    class SortedList<T>
    {
    }
}
