/*
 * Declares the callback shape that builds one QBEntity for a message id from an import job and its
 * PRIVERIOEntity list.
 */
using System.Collections.Generic;
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using ImportService.Builder;

namespace ImportService.Builder
{
    public delegate QBEntity BuilderHelper(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities);
}
