/*
 * Holds a title and a data string, both null until assigned.
 */
using System;

namespace CRMSystem.huiyuan
{
    class SmsList
    {
        protected internal String title = null;
        protected internal String data = null;
    }
}
