/*
 * Exception for a failure tied to a base station, carrying that station so handlers can read which
 * one it concerns.
 */
using System;

namespace Mivanix.EslControl
{
    public class BaseStationException : Exception
    {
        public BaseStationException(string message, EslBaseStation baseStation) : base(message)
        {
            BaseStation = baseStation;
        }

        public EslBaseStation BaseStation { get; }
    }
}
