/*
 * Pairs a spoken phrase with the name of an IDE command to run.
 */
using System;

namespace ThirdHand
{
    [Serializable]
    public class ThirdHandCommand
    {
        public string SpokenWord { get; set; }
        public string Command { get; set; }
    }
}
