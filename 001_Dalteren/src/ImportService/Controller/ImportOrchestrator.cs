/*
 * Declares three import callback shapes, none of which returns a value. One receives batches of
 * entities grouped under string keys, one receives a response XML string with its message id, and
 * one receives a flat entity list.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using QBService;
using System.Collections.Generic;
using ImportService.Builder;
using ImportService.Transformer;
using ImportService.Controller;

namespace ImportService.Controller
{
    /// <summary>
    /// Despite the shared name, this type is distinct from
    /// DeleteService.Controller.BatchOrchestrator and is not assignable to it.
    /// </summary>
    public delegate void BatchOrchestrator(ImportJob job, 
        Dictionary<string, List<PRIVERIOEntity>> batchRecordsDict);

    public delegate void ResponseProcessor(ImportJob job, string responseXML,
		string messageId);

    public delegate void ReferenceBuilder(ImportJob job, List<PRIVERIOEntity> priverioEntities);
}
