/*
 * Checks the message text that two database exception types build from a class name, a method
 * name, a code or fixed tag, and a detail text. The tests show that format arguments fill the
 * detail template, that a null argument array leaves the template as written, and that a null text
 * gives an empty detail. They also show that only the extended type's long message adds SQL and
 * parameters.
 */
using System;
using Telviro.Common.Database.DatabaseLayer;
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// Messages of CInvalidDatabaseValueException and CDatabaseExceptionEx
    /// </summary>
    public class CExceptionMessageTests {
        [Fact]
        public void InvalidDatabaseValueException_FormatsItsMessage() {
            // The template "bad {0}" with argument 5 becomes "bad 5" after the
            // "InvalidDatabaseValue:" tag.
            var oException = new CInvalidDatabaseValueException("CX", "GetVersion", "bad {0}", 5);
            Assert.Equal("Invalid Database Value Exception - CX.GetVersion - InvalidDatabaseValue: bad 5", oException.Message);
            // This type has no SQL part, so its long message equals its short message.
            Assert.Equal(oException.Message, oException.GetLongMessage());

            var oInner = new Exception("inner");
            // Passing null as the argument array keeps the text unformatted, braces included.
            oException = new CInvalidDatabaseValueException("CX", "M", oInner, "{0} as is", null);
            Assert.EndsWith("InvalidDatabaseValue: {0} as is", oException.Message);
            Assert.Same(oInner, oException.InnerException);
            // A null text yields an empty detail after the tag.
            Assert.EndsWith("InvalidDatabaseValue: ", new CInvalidDatabaseValueException("CX", "M", null).Message);
        }

        [Fact]
        public void DatabaseExceptionEx_DescribesItsCode() {
            var oException = new CDatabaseExceptionEx("CX", "M", CDatabaseExceptionEx.EErrorCodeEx.eIntegrityError_NoRows, "SELECT 1", "@Id=1", "note", false);
            Assert.Equal("Database Extended Exception - CX.M - eIntegrityError_NoRows: note", oException.Message);
            // The long message appends the SQL and the parameters, in that order, to the short
            // message.
            Assert.Equal(oException.Message + " - SQL: SELECT 1 - Parameters: @Id=1", oException.GetLongMessage());

            // Null SQL, parameters and note still produce a message, ending in an empty detail
            // after the code name.
            oException = new CDatabaseExceptionEx("CX", "M", CDatabaseException.EErrorCode.eExecuteError, null, null, null, new Exception(), false);
            Assert.Equal("Database Extended Exception - CX.M - eExecuteError: ", oException.Message);
        }
    }
}
