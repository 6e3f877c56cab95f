/*
 * Server answer of General.GetGeneralList.
 */
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class GeneralJson : JsonBase
    {
        /// <summary>
        /// The settings rows. Each row's id tells which setting it holds.
        /// </summary>
        public List<GeneralDto> generalList;
    }
}
