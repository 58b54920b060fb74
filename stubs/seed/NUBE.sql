-- Start data of the SQL Server stand-in: the rows the cloud catalog NUBE holds when the stand-in
-- creates it from TELTELIN.CapaDatos/Sql/POS.sql (the cloud has the branch tables too).
-- Plain T-SQL INSERTs. Identity ids are left to the database, so on an empty catalog each row
-- gets the id written beside it. Products, stock and the other synced rows arrive by sync.

-- System row 1 of the cloud: server terminal of the same application as branch 1.
INSERT INTO dbo.TBASISTEMA (IDSISTEMA, NOMBRE, IdSucursal, IdAplicacion, RalveTiaConnString, RalveTiaEsActivo, RalveTiaEsServidor,
    RalveTiaEsProvisionado, RalveTiaIdCliente, URLSRVNUBE, SRVNUBECLIENTEID)
VALUES (1, 'TELTELIN Nube', 1, '11111111-1111-1111-1111-111111111111',
    'Data Source=127.0.0.1;Initial Catalog=NUBE;User ID=sa;Password=x', 1, 1,
    0, 1, 'http://127.0.0.1:5080/', '22222222-2222-2222-2222-222222222222');
GO

-- Branch 1, the same row as in POS.
INSERT INTO dbo.TBASUCURSAL (NOMBRE, DOMICILIO, TELEFONO, IDAPLICACION, EsServidor, ESSUCURSALPROVISIONADA, COTIZACIONES)
VALUES ('Sucursal Centro', 'Av. Principal 100', '5550000000', '11111111-1111-1111-1111-111111111111', 0, 0, 0);
GO

-- Status 1.
INSERT INTO dbo.TBAESTATUS (DESCRIPCION, COLOR) VALUES ('Activo', 'Green');
GO
