-- Base de datos de la empresa 01: contactos, clientes, casos y parametros de post venta.
CREATE DATABASE PELDAREX_01
GO
USE PELDAREX_01
GO
CREATE TABLE conContactos (
    rutcte int NOT NULL,
    codsuc int NOT NULL,
    codcon int NOT NULL,
    dircon varchar(100),
    nomcon varchar(100),
    carcon varchar(50),
    emacon varchar(100),
    foncon1 varchar(30),
    foncon2 varchar(30),
    faxcon1 varchar(30),
    coment varchar(200),
    correodte varchar(100),
    loging varchar(30),
    fecing datetime,
    logmod varchar(30),
    fecmod datetime
);
CREATE TABLE postventaParametros (
    año int,
    version varchar(20),
    apikeyJira varchar(200)
);
CREATE TABLE postventaOrigen (
    codorigen int NOT NULL PRIMARY KEY,
    nomorigen varchar(50) NOT NULL
);
CREATE TABLE cteClientes (
    rutcte int NOT NULL PRIMARY KEY,
    dvcte varchar(1) NOT NULL,
    nomcte varchar(100)
);
-- prioridad: 1 ALTA, 2 MEDIA, 3 BAJA; estado: 1 ABIERTO, 2 EN PROCESO, 3 CERRADO.
CREATE TABLE postventaCasos (
    numcaso int NOT NULL PRIMARY KEY,
    fecha datetime NOT NULL,
    rutcte int,
    asunto varchar(200),
    tipocaso int,
    prioridad int,
    estado int,
    responsable varchar(30),
    codorigen int,
    supervisor varchar(30),
    operador varchar(30)
);
-- Documentos de otros modulos que pueden usar un contacto.
CREATE TABLE venDocumentos (rutcte int, codsuc int, codcon int);
CREATE TABLE cotCotizaciones (rutcte int, codsuc int, codcon int);
CREATE TABLE invDocumentos (rutcte int, codsuc int, codcon int);
GO
CREATE PROCEDURE sp_solContacto_uso @rutcte int, @codsuc int, @codcon int
AS
SELECT (SELECT COUNT(*) FROM venDocumentos WHERE rutcte = @rutcte AND codsuc = @codsuc AND codcon = @codcon) AS TOTVEN,
       (SELECT COUNT(*) FROM cotCotizaciones WHERE rutcte = @rutcte AND codsuc = @codsuc AND codcon = @codcon) AS TOTCOT,
       (SELECT COUNT(*) FROM invDocumentos WHERE rutcte = @rutcte AND codsuc = @codsuc AND codcon = @codcon) AS TOTINV
GO
-- Fechas como las escribe el cliente (dd-mm-aaaa); "0", "" o el indice 0 significan todos.
-- Con un numero de caso, se muestra ese caso sin mirar el periodo.
CREATE PROCEDURE sp_postventa_grillaCasosEmitidos @fecIni varchar(30), @fecFin varchar(30), @rut varchar(20),
    @tipocaso varchar(10), @prioridad varchar(10), @estado varchar(10), @responsable varchar(30), @origen varchar(10),
    @filtro varchar(100), @numcaso varchar(20), @supervisor varchar(30), @operador varchar(30)
AS
SELECT c.numcaso AS 'N° Caso', c.fecha AS 'Fecha', c.rutcte AS 'RUT', t.nomcte AS 'Cliente', c.asunto AS 'Asunto',
       CASE c.prioridad WHEN 1 THEN 'ALTA' WHEN 2 THEN 'MEDIA' WHEN 3 THEN 'BAJA' ELSE '' END AS 'Prioridad',
       CASE c.estado WHEN 1 THEN 'ABIERTO' WHEN 2 THEN 'EN PROCESO' WHEN 3 THEN 'CERRADO' ELSE '' END AS 'Estado',
       c.responsable AS 'Responsable', o.nomorigen AS 'Origen'
FROM postventaCasos c
LEFT JOIN cteClientes t ON t.rutcte = c.rutcte
LEFT JOIN postventaOrigen o ON o.codorigen = c.codorigen
WHERE (CAST(@numcaso AS int) = 0 OR c.numcaso = CAST(@numcaso AS int))
  AND (CAST(@numcaso AS int) <> 0 OR c.fecha BETWEEN CONVERT(datetime, @fecIni) AND CONVERT(datetime, @fecFin))
  AND (@rut = '0' OR c.rutcte = CAST(@rut AS int))
  AND (@tipocaso = '0' OR c.tipocaso = CAST(@tipocaso AS int))
  AND (@prioridad = '0' OR c.prioridad = CAST(@prioridad AS int))
  AND (@estado = '0' OR c.estado = CAST(@estado AS int))
  AND (@responsable = '' OR c.responsable = @responsable)
  AND (@origen = '0' OR c.codorigen = CAST(@origen AS int))
  AND (@filtro = '' OR CHARINDEX(@filtro, c.asunto) > 0)
  AND (@supervisor = '' OR c.supervisor = @supervisor)
  AND (@operador = '' OR c.operador = @operador)
ORDER BY c.numcaso DESC
GO
CREATE PROCEDURE sp_postVentaSelGestion @fecIni varchar(30), @fecFin varchar(30), @rut varchar(20), @prioridad varchar(10),
    @estado varchar(10), @responsable varchar(30), @origen varchar(10), @numCaso varchar(20)
AS
SELECT c.numcaso AS 'N° Caso', c.fecha AS 'Fecha', c.rutcte AS 'RUT', t.nomcte AS 'Cliente', c.asunto AS 'Asunto',
       CASE c.prioridad WHEN 1 THEN 'ALTA' WHEN 2 THEN 'MEDIA' WHEN 3 THEN 'BAJA' ELSE '' END AS 'Prioridad',
       CASE c.estado WHEN 1 THEN 'ABIERTO' WHEN 2 THEN 'EN PROCESO' WHEN 3 THEN 'CERRADO' ELSE '' END AS 'Estado',
       c.responsable AS 'Responsable', o.nomorigen AS 'Origen'
FROM postventaCasos c
LEFT JOIN cteClientes t ON t.rutcte = c.rutcte
LEFT JOIN postventaOrigen o ON o.codorigen = c.codorigen
WHERE c.fecha BETWEEN CONVERT(datetime, @fecIni) AND CONVERT(datetime, @fecFin)
  AND (@rut = '0' OR c.rutcte = CAST(@rut AS int))
  AND (@prioridad = '0' OR c.prioridad = CAST(@prioridad AS int))
  AND (@estado = '0' OR c.estado = CAST(@estado AS int))
  AND (@responsable = '' OR (@responsable = 'SIN RESPONSABLE' AND ISNULL(c.responsable, '') = '') OR c.responsable = @responsable)
  AND (@origen = '0' OR c.codorigen = CAST(@origen AS int))
  AND (@numCaso = '0' OR c.numcaso = CAST(@numCaso AS int))
ORDER BY c.numcaso DESC
GO
