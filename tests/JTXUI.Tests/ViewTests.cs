/*
 * Checks that starting a host session fails with the SystemTablesVersioned resource message once
 * the jobs table, or the AOI feature class, of the job workspace is registered as versioned; the
 * theory runs once for each.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.Utilities;
using Xunit;

namespace JTXUI.Tests
{
    public class ViewTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AttachRefusesVersionedSystemTables(bool aoiFeatureClass)
        {
            Ui.Run(() =>
            {
                var database = HostSession.OpenDatabase();
                IFeatureWorkspace workspace = (IFeatureWorkspace)database.JTXWorkspace;
                // Both dataset names are qualified through the database before they are opened.
                object dataset = aoiFeatureClass ? (object)workspace.OpenFeatureClass(database.QualifyDatasetName(Constants.FEATCLASS_AOI))
                                                 : workspace.OpenTable(database.QualifyDatasetName(Constants.JTX_JOBS_TABLE));
                ((IVersionedObject)dataset).RegisterAsVersioned(true);

                Exception error = Assert.ThrowsAny<Exception>(() => new HostSession(database));
                // The expected text is read from the UI assembly's resources, so the test follows
                // the resource text.
                string expected = new System.Resources.ResourceManager("ESRI.ArcGIS.JTXUI.Properties.Resources", typeof(ESRI.ArcGIS.JTXUI.panelView).Assembly).GetString("SystemTablesVersioned");
                Assert.Equal(expected, error.Message);
            });
        }
    }
}
