/*
 * Generic data contract for one slice of a larger result: the items in that slice together with
 * the Take, Skip and Total counts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class DataPage<T>
    {
        public DataPage() {}
        /// <summary>
        /// Stores the values as given, with no check, so Data may hold fewer items than take, as in
        /// a final slice.
        /// </summary>
        public DataPage(IEnumerable<T> data, int take, int skip, int total)
        {
            Data = data;
            Take = take;
            Skip = skip;
            Total = total;
        }
        [DataMember(Order = 1)]
        public IEnumerable<T> Data { get; set; }

        [DataMember(Order = 2)]
        public int Take { get; set; }

        [DataMember(Order = 3)]
        public int Skip { get; set; }

        [DataMember(Order = 4)]
        public int Total { get; set; }
    }
}
