/*
 * Plain model for a named vault of a given type under a numeric Id.
 */
using System;

namespace PowerShellUniversal
{
    public class Vault : IModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }

        public Vault()
        {

        }
    }
}
