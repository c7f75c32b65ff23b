/*
 * Holds one role type's URI, id, definition and its usedOn values as public fields.
 */
using System;
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    public class RoleInfo
    {
        public String _roleUri = "";
        public String _id = "";
        public String _definition = "";
        public List<string> _usedOn = new List<string>();
        public RoleInfo()
        {
        }
    }
}
