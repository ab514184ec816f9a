using System.Collections.Generic;
using System.Linq;

namespace UniversalDashboard.Utilities
{
    /// <summary>
    /// Average of the last few values, such as the last ten execution times of an endpoint.
    /// </summary>
    public class MovingAverage
    {
        private readonly int _size;
        private readonly Queue<long> _values = new Queue<long>();

        public MovingAverage(int size)
        {
            _size = size;
        }

        public double NextValue(long value)
        {
            lock (_values)
            {
                _values.Enqueue(value);
                if (_values.Count > _size)
                {
                    _values.Dequeue();
                }

                return _values.Average();
            }
        }
    }
}
