// Stand-in (replacement) for the ProjApi wrapper over PROJ: a coordinate system given by its
// PROJ string, transforming coordinates into another one through Debian's PROJ (libproj.so.25).
// As with ProjApi, geographic coordinates go in and come out in degrees, x = longitude, y = latitude.
using System;
using System.Runtime.InteropServices;

namespace ProjApi
{
    public class Projection
    {
        private const string LibProj = "libproj.so.25";

        private readonly string definition;
        private readonly IntPtr ctx;
        private readonly IntPtr crs;
        private Projection lastDestination;
        private IntPtr lastOperation;

        public Projection(string definition)
        {
            this.definition = definition;
            if (string.IsNullOrEmpty(definition))
                throw new ArgumentException("Projection definition is empty", "definition");
            // A bare PROJ string describes an operation; "+type=crs" makes PROJ read it as a CRS.
            string def = definition.TrimStart().StartsWith("+") && definition.IndexOf("+type=crs") < 0 ? definition + " +type=crs" : definition;
            ctx = proj_context_create();
            crs = proj_create(ctx, def);
            if (crs == IntPtr.Zero)
                throw new ArgumentException("Projection definition not valid: " + ErrorText(), "definition");
        }

        ~Projection()
        {
            if (lastOperation != IntPtr.Zero) proj_destroy(lastOperation);
            if (crs != IntPtr.Zero) proj_destroy(crs);
            if (ctx != IntPtr.Zero) proj_context_destroy(ctx);
        }

        /// <summary>
        /// Transforms the points (x[i], y[i]) in place from this system into dst.
        /// </summary>
        public void Transform(Projection dst, double[] x, double[] y)
        {
            if (dst == null) throw new ArgumentNullException("dst");
            if (x == null || y == null || x.Length != y.Length)
                throw new ArgumentException("x and y must be arrays of the same length");
            lock (this)
            {
                if (!ReferenceEquals(dst, lastDestination))
                {
                    if (lastOperation != IntPtr.Zero) proj_destroy(lastOperation);
                    lastOperation = IntPtr.Zero;
                    lastDestination = null;
                    IntPtr op = proj_create_crs_to_crs_from_pj(ctx, crs, dst.crs, IntPtr.Zero, IntPtr.Zero);
                    if (op == IntPtr.Zero)
                        throw new ApplicationException("No transformation from " + definition + " to " + dst.definition + ": " + ErrorText());
                    // Longitude/easting first and degrees for geographic systems, whatever the axis order of the CRS.
                    lastOperation = proj_normalize_for_visualization(ctx, op);
                    proj_destroy(op);
                    if (lastOperation == IntPtr.Zero)
                        throw new ApplicationException("No transformation from " + definition + " to " + dst.definition + ": " + ErrorText());
                    lastDestination = dst;
                }
                UIntPtr n = new UIntPtr((uint)x.Length);
                UIntPtr step = new UIntPtr(sizeof(double));
                proj_errno_reset(lastOperation);
                proj_trans_generic(lastOperation, 1, x, step, n, y, step, n, null, UIntPtr.Zero, UIntPtr.Zero, null, UIntPtr.Zero, UIntPtr.Zero);
                for (int i = 0; i < x.Length; i++)
                    if (double.IsInfinity(x[i]) || double.IsInfinity(y[i]) || double.IsNaN(x[i]) || double.IsNaN(y[i]))
                        throw new ApplicationException("Transform failed for point " + i + ": " + ErrorText());
            }
        }

        private string ErrorText()
        {
            return Marshal.PtrToStringAnsi(proj_context_errno_string(ctx, proj_context_errno(ctx)));
        }

        [DllImport(LibProj)] private static extern IntPtr proj_context_create();
        [DllImport(LibProj)] private static extern void proj_context_destroy(IntPtr ctx);
        [DllImport(LibProj)] private static extern IntPtr proj_create(IntPtr ctx, string definition);
        [DllImport(LibProj)] private static extern IntPtr proj_create_crs_to_crs_from_pj(IntPtr ctx, IntPtr source, IntPtr target, IntPtr area, IntPtr options);
        [DllImport(LibProj)] private static extern IntPtr proj_normalize_for_visualization(IntPtr ctx, IntPtr obj);
        [DllImport(LibProj)] private static extern UIntPtr proj_trans_generic(IntPtr P, int direction,
            [In, Out] double[] x, UIntPtr sx, UIntPtr nx, [In, Out] double[] y, UIntPtr sy, UIntPtr ny,
            double[] z, UIntPtr sz, UIntPtr nz, double[] t, UIntPtr st, UIntPtr nt);
        [DllImport(LibProj)] private static extern IntPtr proj_destroy(IntPtr P);
        [DllImport(LibProj)] private static extern int proj_errno_reset(IntPtr P);
        [DllImport(LibProj)] private static extern int proj_context_errno(IntPtr ctx);
        [DllImport(LibProj)] private static extern IntPtr proj_context_errno_string(IntPtr ctx, int err);
    }
}
