/*
 * Holds an id, name and c_id as strings, each starting empty.
 */
using System;

namespace CRMSystem
{
    class cp_list_type
    {
        public String id = "";
        public String name = "";
        public String c_id = "";
    }
}
