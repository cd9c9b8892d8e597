/*
 * Holds twelve lists of generic entity details, named entityDetails and entityDetails1 through
 * entityDetails11, as a plain settable data holder with no behavior of its own.
 */
using System.Collections.Generic;

namespace ImportService.Controller
{
    /// <summary>
    /// No constructor or initializer sets the lists, so each one stays null until it is assigned,
    /// and readers must check every list for null before iterating it.
    /// </summary>
    public class ReferenceEntity
    {
        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails1 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails2 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails3 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails4 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails5 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails6 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails7 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails8 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails9 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails10 { get; set; }

        public List<Dalteren.PRIVERIO.GenericEntityDetail> entityDetails11 { get; set; }
    }
}
