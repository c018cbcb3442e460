/*
 * Holds a user's name and tel as strings, both starting empty.
 */
using System;

namespace CRMSystem.yingxiao
{
    class user
    {
        protected internal String name = "";
        protected internal String tel = "";
    }
}
