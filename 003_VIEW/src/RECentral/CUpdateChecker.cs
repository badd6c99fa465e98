/*
 * Declares an empty class whose only member is a parameterless constructor that does nothing.
 */
using System.Windows;

//additional reference for registry
using Microsoft.Win32;

using InfoTracker;
using Controllayer;


namespace RECentral
{
    public class CUpdateChecker
    {
        public CUpdateChecker()
        {

        }
    }
}
