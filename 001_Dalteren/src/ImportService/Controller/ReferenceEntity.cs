/*
 * Holds twelve settable lists of GenericEntityDetail and has no logic of its own. Each list stays
 * null until a caller assigns it, so any code that reads one must check for null before iterating
 * over it.
 */
using Dalteren.PRIVERIO;
using System.Collections.Generic;

namespace ImportService.Controller
{
    public class ReferenceEntity
    {
        public List<GenericEntityDetail> entityDetails { get; set; }
        public List<GenericEntityDetail> entityDetails1 { get; set; }
        public List<GenericEntityDetail> entityDetails2 { get; set; }
        public List<GenericEntityDetail> entityDetails3 { get; set; }
        public List<GenericEntityDetail> entityDetails4 { get; set; }
        public List<GenericEntityDetail> entityDetails5 { get; set; }
        public List<GenericEntityDetail> entityDetails6 { get; set; }
        public List<GenericEntityDetail> entityDetails7 { get; set; }
        public List<GenericEntityDetail> entityDetails8 { get; set; }
        public List<GenericEntityDetail> entityDetails9 { get; set; }
        public List<GenericEntityDetail> entityDetails10 { get; set; }
        public List<GenericEntityDetail> entityDetails11 { get; set; }
    }
}
